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
                StartGame();
            }
            finally
            {
                Console.SetOut(console);
            }
            var startup = Find<StartupController>();
            var started = log.ToString().Split('\n').Where(l => l.StartsWith("Start next task ")).Select(l => l.Substring(16).Trim());
            var names = startup.configs.Select(c => c.worker.name).ToList();
            Assert.Equal(names.Take(started.Count()), started);
            Assert.Contains("GameLogin", started);
            foreach (var config in startup.configs.TakeWhile(c => c.worker.name != "GameLogin"))
            {
                Assert.True(config.worker.GetComponent<ITask>().IsDone, config.worker.name);
            }
            Assert.NotEmpty(DataManager.Instance.Load<MechaItemContainer>("Common/MechaItemData").MechaItems);
        }
    }
}
