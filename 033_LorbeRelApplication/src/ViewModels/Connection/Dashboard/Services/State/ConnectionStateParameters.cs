/*
 * Mutable inputs for ConnectionStateResolver; the service keeps one instance and updates it field
 * by field before each resolve, so auto-connect flags persist between VPN updates. A fresh
 * instance has a null NewVpnState, which Resolve cannot map.
 */
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;

public record ConnectionStateParameters
{
    public ConnectionState? LastState { get; set; }

    public VpnConnectionState NewVpnState { get; set; }

    public bool IsWifiTrusted { get; set; }

    public bool IsNetworkAutoConnectable { get; set; }

    public bool IsAutoConnectWorkerActive { get; set; }

    public bool IsVpnSubscriptionActive { get; set; }

    public bool? IsConnectedToNetwork { get; set; }
}
