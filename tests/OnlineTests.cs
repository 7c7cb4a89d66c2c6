using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Gravity;
using Gravity.IxvoVia;
using Lidgren.Network;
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
                // Receiving starts before Play, so a packet sent while the game runs is caught and
                // checked afterwards by Wait.
                var heard = server.ReceiveAsync();
                var output = Play("SplashSceneController.ContinueCommand", "wait 2", "GameLogin.Progress", "wait 30", "PlayerInfo.Gold");
                Assert.True(heard.Wait(5000), "the client sent nothing to the configured server");
                // 0.16666667 is 1/6 printed as a float.
                Assert.Contains("> GameLogin.Progress = 0.16666667", output);
                // Gold is read 30 s after the start, past GameLogin's time-out, so a value here
                // means the game went offline.
                Assert.Contains("> PlayerInfo.Gold = 2000", output);
            }
        }

        [Fact]
        public void GoingOfflineFromTheVersionBoxBeginsTheOfflineGameOnce()
        {
            // The version reply ends in 2 here and in 1 in the noticeboard test; only this one is
            // expected to raise the yes/no box.
            var replies = new Dictionary<ServerNetworkServiceMsgType, Action<NetOutgoingMessage>>
            {
                { ServerNetworkServiceMsgType.GetServerVersion, m => { m.Write((ushort)23190); m.Write(2); } },
            };
            using (new GameServer(Path.Combine(saveFolder, "cdn"), replies))
            {
                // The box opens about 2 s after the start and is answered more than GameLogin's 10 s time-out later.
                var output = Play("SplashSceneController.ContinueCommand", "wait 15", "MessageBoxManager.CurrentMessageBox", "MessageBoxManager.YesCommand", "wait 30", "PlayerInfo.Gold");
                Assert.Contains("> MessageBoxManager.CurrentMessageBox = MessageBoxYesNoPanel", output);
                // Single rather than Contains, because both the time-out and the Yes answer lead
                // offline and the stage must begin only once.
                Assert.Single(output, l => l.Contains("Current stage is ChallengeLevel1"));
                Assert.Contains("> PlayerInfo.Gold = 2000", output);
            }
        }

        [Fact]
        public void TheNoticeboardOpensAfterLoginAndClosesOnExit()
        {
            var replies = new Dictionary<ServerNetworkServiceMsgType, Action<NetOutgoingMessage>>
            {
                { ServerNetworkServiceMsgType.GetServerVersion, m => { m.Write((ushort)23190); m.Write(1); } },
                { ServerNetworkServiceMsgType.Login, m => { m.Write((ushort)60295); m.Write((int)LoginResult.Success); } },
                { ServerNetworkServiceMsgType.GetNoticeboard, m => { m.Write((ushort)48228); m.WriteObject(new NoticeboardMessage { enabled = true, title = "News", contentType = NoticeboardContentType.RichText, content = "A new chapter" }); } },
            };
            using (new GameServer(Path.Combine(saveFolder, "cdn"), replies))
            {
                var output = Play("SplashSceneController.ContinueCommand", "wait 30", "MessageBoxManager.CurrentMessageBox", "NoticeboardViewModel.Title",
                    "NoticeboardViewModel.Content", "NoticeboardViewModel.ExitCommand", "MessageBoxManager.CurrentMessageBox");
                Assert.Contains("> MessageBoxManager.CurrentMessageBox = NoticeboardMessageBox", output);
                Assert.Contains("> NoticeboardViewModel.Title = News", output);
                Assert.Contains("> NoticeboardViewModel.Content = A new chapter", output);
                // The earlier read showed the noticeboard, so only the last read proves Exit
                // emptied the box, with nothing after "= ".
                Assert.Equal("> MessageBoxManager.CurrentMessageBox = ", output.Last(l => l.StartsWith("> MessageBoxManager.CurrentMessageBox")));
            }
        }
    }
}
