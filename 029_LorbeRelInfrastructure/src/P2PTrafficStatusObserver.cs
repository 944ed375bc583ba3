using System;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure;

/// <summary>
/// Tracks the tunnel state and tells listeners when peer-to-peer traffic was rerouted while
/// connected. A report that arrives while the tunnel is not connected is dropped, since no traffic
/// went through the VPN then. Reroute reports come through ReportP2PTrafficRerouted.
/// </summary>
public class P2PTrafficStatusObserver
{
    private readonly object _lock = new();
    private VpnState _vpnState = VpnState.Disconnected;
    private bool _reportedForConnection;

    public event EventHandler? P2PTrafficRerouted;

    public VpnState VpnState
    {
        get
        {
            lock (_lock)
            {
                return _vpnState;
            }
        }
    }

    public void UpdateVpnState(VpnState state)
    {
        lock (_lock)
        {
            // A new connection may report once more; repeated states keep the flag.
            if (state != _vpnState && state == VpnState.Connected)
            {
                _reportedForConnection = false;
            }

            _vpnState = state;
        }
    }

    /// <summary>
    /// Raises P2PTrafficRerouted at most once per connection.
    /// </summary>
    public void ReportP2PTrafficRerouted()
    {
        lock (_lock)
        {
            if (_vpnState != VpnState.Connected || _reportedForConnection)
            {
                return;
            }

            _reportedForConnection = true;
        }

        P2PTrafficRerouted?.Invoke(this, EventArgs.Empty);
    }
}
