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
            StartGame(1f);
            var config = MasterServer.Instance.currentConfig;
            Assert.True(config.enableGameServer);
            Assert.Equal("127.0.0.1", config.gameServer);
            Assert.Contains(100, config.patchVersions);
        }

        [Fact]
        public void AMissingConfigKeepsTheDefaultAndTheTaskEnds()
        {
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", "file://" + Path.Combine(saveFolder, "no-cdn"));
            StartGame(1f);
            Assert.False(MasterServer.Instance.currentConfig.enableGameServer);
            Assert.Null(MasterServer.Instance.currentConfig.gameServer);
            Assert.True(Find<DownloadConfigTask>().IsDone);
        }
    }
}
