using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Management.Interfaces
{
    /// <summary>
    /// Connects the shared telio instance to a VPN server as its exit node.
    /// </summary>
    public interface ITelioConnector
    {
        /// <summary>
        /// The exit node's state as telio reports it, with the adapter's LUID (0 unless reported
        /// by LUID).
        /// </summary>
        event Action<VpnState, ulong> StateChanged;

        /// <summary>
        /// Takes a WireGuard-style config: [Interface] PrivateKey, Address, DNS; [Peer] PublicKey,
        /// AllowedIPs, Endpoint.
        /// </summary>
        Task Connect(string vpnConfig, CancellationToken cancellationToken);
        Task Disconnect();
    }
}
