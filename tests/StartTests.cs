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
            // 16 is the length of "Start next task "; Trim drops any spacing after the name.
            var started = output.Where(l => l.StartsWith("Start next task ")).Select(l => l.Substring(16).Trim());
            // Equal compares the whole sequence, so a task that is out of order, added or missing
            // fails.
            Assert.Equal(new[] { "DummyTask", "DownloadConfigTask", "CheckPatchTask", "DataPreloadTask", "VerifyGameDoc", "GameLogin", "SceneLoadingTask" }, started);
            Assert.Contains("All done", output.Select(l => l.Trim()));
        }

        [Fact]
        public void TheStarMissionsComeFromTheMissionTable()
        {
            const string Missions = "GameStateManager.StoryTreasureItemModelList";
            // [2] is the third and last of the three listed items.
            var output = Play("SplashSceneController.ContinueCommand", "wait 30", Missions, Missions + "[2].NestStarMissionData.TargetValue", Missions + "[2].NestMissionMessage.State");
            Assert.Contains("> " + Missions + " = [3 items]", output);
            Assert.Contains("> " + Missions + "[2].NestStarMissionData.TargetValue = 9", output);
            Assert.Contains("> " + Missions + "[2].NestMissionMessage.State = Uncompleted", output);
        }
    }
}
