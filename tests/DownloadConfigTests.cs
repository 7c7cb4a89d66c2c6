using System;
using System.IO;
using IxvoVia.Host;
using Xunit;

namespace IxvoVia.Tests
{
    public class DownloadConfigTests : GameTest
    {
        [Fact]
        public void TheCdnConfigReachesMasterServer()
        {
            // The fixture cleared IXVOVIA_CDN, so the game's own CDN setting is used. One second
            // is enough for the download task.
            StartGame(1f);
            var config = MasterServer.Instance.currentConfig;
            Assert.True(config.enableGameServer);
            Assert.Equal("127.0.0.1", config.gameServer);
            Assert.Contains(100, config.patchVersions);
        }

        [Fact]
        public void AMissingConfigKeepsTheDefaultAndTheTaskEnds()
        {
            // This folder never exists, so the config download fails.
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", "file://" + Path.Combine(saveFolder, "no-cdn"));
            StartGame(1f);
            Assert.False(MasterServer.Instance.currentConfig.enableGameServer);
            Assert.Null(MasterServer.Instance.currentConfig.gameServer);
            // The task ends even when the download fails, so the startup is not held.
            Assert.True(Find<DownloadConfigTask>().IsDone);
        }

        [Fact]
        public void AnEnabledPatchServerGivesTheCdnBundlesOrFallsBackToTheLocalOnes()
        {
            var cdn = Path.Combine(saveFolder, "cdn");
            Directory.CreateDirectory(Path.Combine(cdn, "ixvovia", "config"));
            // The patch server is on, but no v100 bundles exist yet, so this first run must fall
            // back to the local ones.
            File.WriteAllText(Path.Combine(cdn, "ixvovia", "config", "serverConfig.json"), "{ \"enablePatchServer\": true, \"patchVersions\": [100] }");
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", "file://" + cdn);
            // Each Play is a new process, because the bundles in use stay loaded for the process's
            // lifetime.
            var local = Play("SplashSceneController.ContinueCommand", "wait 30", "ChangeNameViewModel.NewName");
            Assert.Contains(local, l => l.Contains("Failed to load AssetBundle manifest: no folder at " + cdn + "/ixvovia/bundles/v100/"));
            Assert.Contains(local, l => l.StartsWith("> ChangeNameViewModel.NewName = ") && !l.Contains("Patched"));

            var bundles = Path.Combine(UnityEngine.Application.streamingAssetsPath, "AssetBundles");
            var patch = Path.Combine(cdn, "ixvovia", "bundles", "v100");
            // The whole local bundle tree is copied so the patch folder is complete. Only the name
            // table is then replaced.
            foreach (var file in Directory.GetFiles(bundles, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(patch, Path.GetRelativePath(bundles, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // With one adjective and one noun, the new name can only be "PatchedName".
            File.WriteAllText(Path.Combine(patch, "data", "client", "PlayerNameItemData.json"), "{ \"AdjectiveItems\": [{ \"ItemText\": \"Patched\" }], \"NounItems\": [{ \"ItemText\": \"Name\" }] }");
            Assert.Contains("> ChangeNameViewModel.NewName = PatchedName", Play("SplashSceneController.ContinueCommand", "wait 30", "ChangeNameViewModel.NewName"));
        }
    }
}
