using System.Diagnostics;
using System.Threading.Tasks;

namespace Liberation.Vpn.OpenVpn.Management.Interfaces
{
    public interface IOpenVpnProcessHarness
    {
        Process Start(string executablePath, string arguments);

        /// <summary>
        /// Waits for the process to exit after it was asked to, then kills it.
        /// </summary>
        Task Stop(Process process, string serviceName);
    }

    public interface IOpenVpnDriver
    {
        /// <summary>
        /// Starts openvpn with the connection's config file and drives it until it exits or the
        /// token is cancelled.
        /// </summary>
        Task Run(Liberation.Vpn.VPN.VpnConnection connection, System.Threading.CancellationToken cancellationToken);
    }
}
