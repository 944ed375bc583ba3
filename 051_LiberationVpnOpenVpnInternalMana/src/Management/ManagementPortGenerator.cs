using System;
using System.Net;
using System.Net.Sockets;

namespace Liberation.Vpn.OpenVpn.Management
{
    /// <summary>
    /// A free loopback port for the management interface, picked on first use and kept.
    /// </summary>
    public sealed class ManagementPortGenerator
    {
        private readonly Lazy<int> _port = new Lazy<int>(FreePort);

        public override string ToString() => _port.Value.ToString();

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
