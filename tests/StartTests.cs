using System;
using System.IO;
using System.Linq;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using IxvoVia.Host;
using Xunit;

namespace IxvoVia.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartupRunsItsTasksInOrderToDone()
        {
            var log = new StringWriter();
            var console = Console.Out;
            Console.SetOut(log);
            try
            {
                Program.Start();
            }
            finally
            {
                Console.SetOut(console);
            }
            var startup = Find<StartupController>();
            var started = log.ToString().Split('\n').Where(l => l.StartsWith("Start next task ")).Select(l => l.Substring(16).Trim());
            Assert.Equal(startup.configs.Select(c => c.worker.name), started);
            foreach (var config in startup.configs)
            {
                Assert.True(config.worker.GetComponent<ITask>().IsDone, config.worker.name);
            }
            Assert.Equal(1f, PropertyPath.Resolve(BindingManager.Instance, "Startup.Progress"));
            Assert.NotEmpty(DataManager.Instance.Load<MechaItemContainer>("Common/MechaItemData").MechaItems);
        }
    }
}
