using System.Net;
using System.Net.Sockets;
using Xunit;

namespace IxvoVia.Tests
{
    public class OnlineTests : GameTest
    {
        [Fact]
        public void LoginConnectsToTheConfiguredServerAndGoesOfflineWhenNothingAnswers()
        {
            // The CDN's serverConfig.json names the game server 127.0.0.1:14242; this socket hears the client but never answers.
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 14242)))
            {
                var heard = server.ReceiveAsync();
                var output = Play("SplashSceneController.ContinueCommand", "wait 2", "GameLogin.Progress", "wait 30", "PlayerInfo.Gold");
                Assert.True(heard.Wait(5000), "the client sent nothing to the configured server");
                Assert.Contains("> GameLogin.Progress = 0.16666667", output);
                Assert.Contains("> PlayerInfo.Gold = 2000", output);
            }
        }
    }
}
