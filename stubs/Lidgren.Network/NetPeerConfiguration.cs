// Stand-in for Lidgren.Network's NetPeerConfiguration: application id, local port and the time-outs a peer runs with.
using System;
using System.Net;

namespace Lidgren.Network
{
    public class NetPeerConfiguration
    {
        public NetPeerConfiguration(string appIdentifier)
        {
            if (string.IsNullOrEmpty(appIdentifier)) throw new ArgumentException("App identifier must be at least one character long", "appIdentifier");
            AppIdentifier = appIdentifier;
            LocalAddress = IPAddress.Any;
            ConnectionTimeout = 5f;
            PingInterval = 1f;
            ResendHandshakeInterval = 1f;
        }

        public string AppIdentifier { get; private set; }

        /// <summary>Local UDP port to bind; 0 lets the system choose.</summary>
        public int Port { get; set; }

        public IPAddress LocalAddress { get; set; }

        /// <summary>Seconds without an answer after which a connection (or a connection attempt) fails.</summary>
        public float ConnectionTimeout { get; set; }

        /// <summary>Seconds between keep-alive pings on a connected connection.</summary>
        public float PingInterval { get; set; }

        /// <summary>Seconds between connect requests while waiting for the remote host to answer.</summary>
        public float ResendHandshakeInterval { get; set; }
    }
}
