using System.Linq;
using Xunit;

namespace IxvoVia.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartupRunsItsTasksInOrderToDone()
        {
            var output = Play("SplashSceneController.ContinueCommand", "wait 30");
            var started = output.Where(l => l.StartsWith("Start next task ")).Select(l => l.Substring(16).Trim());
            Assert.Equal(new[] { "DummyTask", "DownloadConfigTask", "CheckPatchTask", "DataPreloadTask", "VerifyGameDoc", "GameLogin", "SceneLoadingTask" }, started);
            Assert.Contains("All done", output.Select(l => l.Trim()));
        }
    }
}
