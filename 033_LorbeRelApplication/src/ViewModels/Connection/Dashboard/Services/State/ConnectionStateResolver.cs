/*
 * Maps a VPN state plus auto-connect, trusted Wi-Fi and subscription flags to the ConnectionState
 * the dashboard shows. Resolve branches on the VPN state and hands each case to a small private
 * mapper, while ResolveDisconnected ignores the VPN state and looks only at the trusted and
 * auto-connectable flags. Both return a new ConnectionInformation carrying the chosen state and
 * the VPN state it was derived from.
 */
using System;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public class ConnectionStateResolver : IConnectionStateResolver
    {
        /// <summary>
        /// Used only when a Disconnecting update arrives and no earlier state was recorded.
        /// </summary>
        private const ConnectionState DefaultUnknownState = ConnectionState.Disconnected;

        /// <summary>
        /// A null NewVpnState gives a null switch input and hits the discard arm, throwing, as does
        /// any unlisted VPN state. Disconnecting keeps the last state, so Connected followed by
        /// Disconnecting still shows Connected.
        /// </summary>
        public ConnectionInformation Resolve(ConnectionStateParameters parameters) =>
            new ConnectionInformation
            {
                State = parameters.NewVpnState?.State switch
                {
                    LorbeRel.Core.Models.Vpn.VpnState.Disconnecting => parameters.LastState ?? DefaultUnknownState,
                    LorbeRel.Core.Models.Vpn.VpnState.Disconnected => ToDisconnectedState(parameters),
                    LorbeRel.Core.Models.Vpn.VpnState.Connecting => ToConnectingState(parameters),
                    LorbeRel.Core.Models.Vpn.VpnState.Connected => ToConnectedState(parameters),
                    LorbeRel.Core.Models.Vpn.VpnState.FindingServer => ToFindingServerState(parameters),
                    _ => throw new ArgumentOutOfRangeException(nameof(parameters.NewVpnState), parameters.NewVpnState, null)
                },
                VpnConnection = parameters.NewVpnState
            };

        /// <summary>
        /// Example: trusted true with auto-connectable false gives Disconnected. A null VPN state
        /// becomes VpnConnectionState.Empty instead of throwing.
        /// </summary>
        public ConnectionInformation ResolveDisconnected(ConnectionStateParameters parameters) =>
            new ConnectionInformation
            {
                State = parameters.IsWifiTrusted && parameters.IsNetworkAutoConnectable
                    ? ConnectionState.OnTrustedNetwork
                    : ConnectionState.Disconnected,
                VpnConnection = parameters.NewVpnState ?? LorbeRel.Core.Models.UiStates.VpnConnectionState.Empty,
            };

        private static ConnectionState ToFindingServerState(ConnectionStateParameters request) =>
            request.IsNetworkAutoConnectable
                ? ConnectionState.FindingServerOnAutoConnect
                : ConnectionState.FindingServer;

        private static ConnectionState ToConnectingState(ConnectionStateParameters request) =>
            request.IsNetworkAutoConnectable
                ? ConnectionState.AutoConnecting
                : ConnectionState.Connecting;

        private static ConnectionState ToConnectedState(ConnectionStateParameters request)
        {
            // Meshnet is checked first, so a Meshnet connection reports MeshnetConnected even on
            // an auto-connectable network.
            if (request.NewVpnState?.ConnectionParameters?.ConnectionType == LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet)
            {
                return ConnectionState.MeshnetConnected;
            }

            return request.IsNetworkAutoConnectable
                ? ConnectionState.AutoConnected
                : ConnectionState.Connected;
        }

        private static ConnectionState ToDisconnectedState(ConnectionStateParameters request)
        {
            // Checked before the looser pattern below, which differs only in not requiring the
            // auto-connect worker.
            if (request is
                {
                    IsNetworkAutoConnectable: true,
                    IsAutoConnectWorkerActive: true,
                    IsVpnSubscriptionActive: true,
                })
            {
                return request.IsWifiTrusted
                    ? ConnectionState.OnTrustedNetwork
                    : ConnectionState.CheckingPreferencesOnAutoConnect;
            }

            // Example: auto-connectable, subscription active, worker inactive and untrusted Wi-Fi
            // gives Disconnected, not CheckingPreferencesOnAutoConnect.
            if (request is
                {
                    IsNetworkAutoConnectable: true,
                    IsVpnSubscriptionActive: true
                })
            {
                return request.IsWifiTrusted
                    ? ConnectionState.OnTrustedNetwork
                    : ConnectionState.Disconnected;
            }

            // Without an auto-connectable network and an active subscription, trust is ignored:
            // trusted Wi-Fi still gives Disconnected.
            return ConnectionState.Disconnected;
        }
    }
}
