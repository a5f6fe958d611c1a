/*
 * Starts one local GatewayServer for the whole "gateway" test collection and gives each test a
 * Project signed with the server's single project password. The port is found by briefly binding a
 * listener to port 0, then handed to the server, which is stopped in Dispose. Log collects every
 * line the Merchant's logger writes, so a test that reads it must clear it first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using PelroFenGateway;
using Xunit;

namespace ObdeRix.PelroFen.Tests
{
    /// <summary>Starts the stand-in gateway once, on a free port, for all tests.</summary>
    public class GatewayFixture : IDisposable
    {
        public const int PROJECT_ID = 2;
        public const string PASSWORD = "secret";

        public GatewayServer Server;
        public int Port;
        public List<string> Log = new List<string>();

        public GatewayFixture()
        {
            // Port 0 lets the OS pick an unused port, and the probe is stopped at once so the
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new GatewayServer(Port, new Dictionary<string, string> { { PROJECT_ID.ToString(), PASSWORD } });
            Server.start();
        }

        /// <summary>
        /// Merchant 1 and project 2 match what the server was given, and any other password makes
        /// the server reject the request hash.
        /// </summary>
        public Project project(string password = PASSWORD)
        {
            return new Merchant(1, new ListLogger(Log)).createProject(PROJECT_ID, password);
        }

        /// <summary>The given gateway URL with its host replaced by the stand-in.</summary>
        public string at(string url)
        {
            // Only the path is kept, so a gateway URL ending in /pelrofen/api/v2/eps/bankstatus
            // becomes that same path on localhost and Port, and any query string is dropped.
            return "http://localhost:" + Port + new Uri(url).AbsolutePath;
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        private class ListLogger : Logger
        {
            private List<string> lines;

            public ListLogger(List<string> lines)
            {
                this.lines = lines;
            }

            public void log(string msg)
            {
                lock (lines)
                {
                    lines.Add(msg);
                }
            }
        }
    }

    /// <summary>
    /// Every class marked [Collection("gateway")] shares this one fixture, and xUnit runs those
    /// classes one after another, so Log and the server's last request are not changed by a
    /// parallel test.
    /// </summary>
    [CollectionDefinition("gateway")]
    public class GatewayCollection : ICollectionFixture<GatewayFixture>
    {
    }
}
