/*
 * Holds the inputs from which the resolver derives a connection state: the previous state, the new
 * VPN state, and Wi-Fi, auto-connect and subscription flags.
 */
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.UIServices.Connection.State;

public record ConnectionStateParameters
{
    public ConnectionState? LastState { get; set; }

    public VpnConnectionState? NewVpnState { get; set; }

    public bool IsWifiTrusted { get; set; }

    public bool IsNetworkAutoConnectable { get; set; }

    public bool IsAutoConnectWorkerActive { get; set; }

    public bool IsVpnSubscriptionActive { get; set; }

    /// <summary>
    /// Nullable, so an unknown network status stays distinct from false.
    /// </summary>
    public bool? IsConnectedToNetwork { get; set; }
}
