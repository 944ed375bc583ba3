using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.OpenVpn.Management.Interfaces
{
    public interface IManagementInterfaceDriver
    {
        event Action<VpnState, AssignedIpInformation> StateChanged;
        event Action<VpnManagerError> ErrorOccurred;
        event Action<Bandwidth> BandwidthReceived;

        /// <summary>
        /// Connects, turns the notifications on and answers them until the process closes the
        /// interface or the token is cancelled.
        /// </summary>
        Task Run(string host, ManagementPortGenerator port, string username, string password, CancellationToken cancellationToken);

        /// <summary>
        /// Asks the process to close the tunnel and exit.
        /// </summary>
        Task Stop();
    }
}
