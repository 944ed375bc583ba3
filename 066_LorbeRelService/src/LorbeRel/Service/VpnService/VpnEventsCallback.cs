using System;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Service.VpnService;

/// <summary>
/// The service's VPN notifier: passes state changes, errors and reconnect errors on to the
/// connected clients, and raises StatusChanged for the service's own listeners.
/// </summary>
public class VpnEventsCallback : IGrpcVpnServiceNotifier
{
    private readonly IVpnServiceCallbackGrpc _clients;

    public VpnEventsCallback(IVpnServiceCallbackGrpc clients)
    {
        _clients = clients;
    }

    public event EventHandler<VpnStateChangedArgsProxy> StatusChanged;

    /// <summary>
    /// The tunnel states the client is told about: the ones VpnStateProxy has a member for.
    /// </summary>
    public static bool IsStateSupported(VpnState state)
    {
        return state is VpnState.Disconnected or VpnState.Connecting or VpnState.Connected or VpnState.Disconnecting;
    }

    public void OnVpnStateChanged(VpnStateChangedArgsProxy vpnStateChangedArgs)
    {
        StatusChanged?.Invoke(this, vpnStateChangedArgs);
        _clients.OnVpnStateChanged(vpnStateChangedArgs);
    }

    public void VpnErrorOccured(VpnErrorOccuredArgsProxy vpnErrorOccuredArgs)
    {
        _clients.VpnErrorOccurred(new VpnErrorOccurredArgsProxy(
            vpnErrorOccuredArgs.Error,
            vpnErrorOccuredArgs.Connection,
            vpnErrorOccuredArgs.State,
            vpnErrorOccuredArgs.VpnConnectionDuration,
            vpnErrorOccuredArgs.VPNProviderVersion,
            vpnErrorOccuredArgs.InnerError)
        {
            LeakFixInProgress = vpnErrorOccuredArgs.LeakFixInProgress,
            Log = vpnErrorOccuredArgs.Log
        });
    }

    public void VpnReconnectOnErrorOccurred(VpnReconnectOnErrorOccurredEventArgsProxy vpnReconnectOnErrorOccurredEventArgs)
    {
        _clients.VpnReconnectOnErrorOccurred(vpnReconnectOnErrorOccurredEventArgs);
    }
}
