using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using BrareVan.LorbeRel.Http.Resiliency;
using Liberation.Vpn.VPN;

namespace BrareVan.LorbeRel.Security.Connection.Vpn;

/// <summary>
/// Follows the service's tunnel: the connection counts as changing while it is connecting,
/// reconnecting or disconnecting, which HTTP clients check before sending.
/// </summary>
public class VpnConnectionChangingPreCheck : IConnectionChangingCallbackHandler
{
    private volatile bool _isConnectionChanging;

    public VpnConnectionChangingPreCheck(IVpnConnectionManager vpnConnectionManager)
    {
        vpnConnectionManager.StatusChanged += (_, args) =>
            _isConnectionChanging = args.Status.State is VpnState.Connecting or VpnState.Reconnecting or VpnState.Disconnecting;
    }

    public bool IsConnectionChanging => _isConnectionChanging;
}
