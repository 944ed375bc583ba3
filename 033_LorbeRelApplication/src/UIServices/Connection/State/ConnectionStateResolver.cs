/*
 * Maps a VPN state change and the network and auto-connect flags to the connection state the UI
 * shows. Resolve switches on the new VPN state and hands each case to a static helper that picks
 * between the plain and the auto-connect variant. ResolveDisconnected skips the VPN state and
 * looks only at Wi-Fi trust. Both return the chosen state paired with the VPN state they were
 * given.
 */
using System;
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.UIServices.Connection.State;

public class ConnectionStateResolver : IConnectionStateResolver
{
    /// <summary>
    /// Used when no previous state is known, so an Empty or Disconnecting VPN state with no history
    /// resolves to Disconnected.
    /// </summary>
    private const ConnectionState DefaultUnknownState = ConnectionState.Disconnected;

    public ConnectionInformation Resolve(ConnectionStateParameters parameters)
    {
        // A null NewVpnState matches none of the arms and reaches the throwing arm, so Resolve
        // needs a non-null VPN state.
        var state = parameters.LastState ?? DefaultUnknownState;

        // An Empty or Disconnecting VPN state keeps the previous status, and any state not listed here throws.
        state = parameters.NewVpnState?.State switch
        {
            VpnState.Empty or VpnState.Disconnecting => state,
            VpnState.Disconnected => ToDisconnectedState(parameters),
            VpnState.Connecting => ToConnectingState(parameters),
            VpnState.Connected => ToConnectedState(parameters),
            VpnState.TryingToConnect => ToFindingServerState(parameters),
            _ => throw new ArgumentOutOfRangeException(nameof(parameters.NewVpnState), parameters.NewVpnState, message: null),
        };

        // NewVpnState is non-null here, because a null value has already thrown in the switch.
        return new ConnectionInformation()
        {
                State = state,
                VpnConnection = parameters.NewVpnState!,
        };
    }

    public ConnectionInformation ResolveDisconnected(ConnectionStateParameters parameters)
    {
        // A trusted Wi-Fi network that allows auto-connect is shown as on a trusted network.
        // Other conditions are not checked here.
        var state = parameters.IsWifiTrusted && parameters.IsNetworkAutoConnectable
            ? ConnectionState.OnTrustedNetwork
            : ConnectionState.Disconnected;
        return new ConnectionInformation()
        {
            State = state,
            VpnConnection = parameters.NewVpnState!,
        };
    }

    /// <summary>
    /// Reached for TryingToConnect; an auto-connectable network selects the auto-connect variant.
    /// </summary>
    private static ConnectionState ToFindingServerState(ConnectionStateParameters request)
    {
        return !request.IsNetworkAutoConnectable
            ? ConnectionState.FindingServer
            : ConnectionState.FindingServerOnAutoConnect;
    }

    private static ConnectionState ToConnectingState(ConnectionStateParameters request)
    {
        return !request.IsNetworkAutoConnectable
            ? ConnectionState.Connecting
            : ConnectionState.AutoConnecting;
    }

    /// <summary>
    /// A Meshnet connection type takes priority over the auto-connect check, so it yields
    /// MeshnetConnected whatever IsNetworkAutoConnectable is.
    /// </summary>
    private static ConnectionState ToConnectedState(ConnectionStateParameters request)
    {
        if (request.NewVpnState?.ConnectionParameters?.ConnectionType == ConnectionType.Meshnet)
        {
            return ConnectionState.MeshnetConnected;
        }

        return !request.IsNetworkAutoConnectable
            ? ConnectionState.Connected
            : ConnectionState.AutoConnected;
    }

    /// <summary>
    /// Gives auto-connect feedback only when auto-connect is possible and the subscription is
    /// active. For example, with an auto-connectable network, an active worker and subscription,
    /// and untrusted Wi-Fi, the result is CheckingPreferencesOnAutoConnect; the same inputs with
    /// the worker off give Disconnected.
    /// </summary>
    private static ConnectionState ToDisconnectedState(ConnectionStateParameters request)
    {
        if (request.IsNetworkAutoConnectable && request.IsAutoConnectWorkerActive && request.IsVpnSubscriptionActive)
        {
            return !request.IsWifiTrusted
                ? ConnectionState.CheckingPreferencesOnAutoConnect
                : ConnectionState.OnTrustedNetwork;
        }

        // Worker inactive: only a trusted Wi-Fi network changes the result, to OnTrustedNetwork.
        if (request.IsNetworkAutoConnectable && request.IsVpnSubscriptionActive)
        {
            return !request.IsWifiTrusted
                ? ConnectionState.Disconnected
                : ConnectionState.OnTrustedNetwork;
        }

        return ConnectionState.Disconnected;
    }
}
