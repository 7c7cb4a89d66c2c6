using Gravity.DataBinding;
using IxvoVia.Host;
using Xunit;

namespace IxvoVia.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartupRunsItsTasksInOrderToDone()
        {
            Program.Start();
            var startup = Find<StartupController>();
            Assert.NotNull(startup);
            foreach (var config in startup.configs)
            {
                Assert.True(config.worker.GetComponent<ITask>().IsDone, config.worker.name);
            }
            Assert.Equal(1f, PropertyPath.Resolve(BindingManager.Instance, "Startup.Progress"));
        }
    }
}
