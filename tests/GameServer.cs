// A game server for the tests: a UDP listener on 127.0.0.1 that speaks the Lidgren stand-in's datagrams
// ([kind][payload]: 1 connect, 2 its answer, 3 data, 5 ping) and reads and writes the game's messages with the game's
// own codec. It accepts the connection, answers pings, and answers each request type given with the reply written for it
// (encoded before the game starts, so that a thread of its own answers at once).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gravity;
using Gravity.IxvoVia;
using Lidgren.Network;

namespace IxvoVia.Tests
{
    public sealed class GameServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, and the config file below names the one picked.
        /// </summary>
        readonly UdpClient socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        /// <summary>
        /// The same app identifier as the game's own client is used, so both codecs encode alike.
        /// </summary>
        readonly MessageCodec codec = new MessageCodec(new NetClient(new NetPeerConfiguration(NetworkCore.AppIdentifier)));
        readonly Dictionary<ushort, byte[]> replies = new Dictionary<ushort, byte[]>();

        // Writes a CDN folder whose serverConfig.json names this server, and points IXVOVIA_CDN at it.
        public GameServer(string cdn, Dictionary<ServerNetworkServiceMsgType, Action<NetOutgoingMessage>> answers)
        {
            foreach (var answer in answers)
            {
                var reply = new NetOutgoingMessage();
                answer.Value(reply);
                codec.EncodeMessage(reply);
                // The datagram is the kind byte 3 followed by the encoded message.
                var datagram = new byte[reply.LengthBytes + 1];
                datagram[0] = 3;
                Buffer.BlockCopy(reply.Data, 0, datagram, 1, reply.LengthBytes);
                // Replies are keyed by the message type as a ushort, the first value that Decode
                // reads back.
                replies[(ushort)answer.Key] = datagram;
            }
            var config = Path.Combine(cdn, "ixvovia", "config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "serverConfig.json"), "{ \"enableGameServer\": true, \"gameServer\": \"127.0.0.1\", \"gameServerPort\": "
                + ((IPEndPoint)socket.Client.LocalEndPoint).Port + ", \"enablePatchServer\": false, \"patchVersions\": [100] }");
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", "file://" + cdn);
            // A background thread does not keep the test run alive once the tests end.
            new Thread(Listen) { IsBackground = true }.Start();
        }

        ushort Decode(byte[] datagram)
        {
            var message = new NetIncomingMessage();
            // This skips the kind byte.
            message.Write(datagram, 1, datagram.Length - 1);
            codec.DecodeMessage(message);
            return message.ReadUInt16();
        }

        void Listen()
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // Receive blocks until Dispose closes the socket; the exceptions that follows
                    // end the loop.
                    var datagram = socket.Receive(ref from);
                    byte[] reply;
                    if (datagram.Length == 0)
                    {
                        return; // the socket is closed
                    }
                    if (datagram[0] == 1 || datagram[0] == 5)
                    {
                        // A connect (1) is answered with 2, and a ping (5) with a ping.
                        socket.Send(new[] { datagram[0] == 1 ? (byte)2 : (byte)5 }, 1, from);
                    }
                    else if (datagram[0] == 3 && replies.TryGetValue(Decode(datagram), out reply))
                    {
                        socket.Send(reply, reply.Length, from);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            socket.Dispose();
        }
    }
}
