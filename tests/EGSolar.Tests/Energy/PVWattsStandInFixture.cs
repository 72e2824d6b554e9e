/*
 * Starts the local PVWatts service once for all energy tests on a free loopback port, exposes its
 * URL, and closes it when the fixture is disposed.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace EGSolar.Tests.Energy
{
    /// <summary>
    /// The PVWatts stand-in (stubs/PVWatts) started in-process on a free 127.0.0.1 port, shared by
    /// the energy tests.
    /// </summary>
    public sealed class PVWattsStandInFixture : IDisposable
    {
        private readonly HttpListener m_listener;

        public PVWattsStandInFixture()
        {
            int port = FreePort();
            m_listener = PVWatts.StandIn.Start(port);
            // The URL the energy tests put into PVWATTS_URL.
            Url = "http://127.0.0.1:" + port + "/api/pvwatts/v6.xml";
        }

        public string Url { get; }

        public static int FreePort()
        {
            // Binding to port 0 makes the system choose a free port; the probe is stopped so the
            // service can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            m_listener.Close();
        }
    }
}
