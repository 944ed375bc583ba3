/*
 * Holds the resolved UI connection state together with the VPN connection state it came from.
 */
using LorbeRel.Application.ViewModels.Connection.States;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.UIServices.Connection.State;

public record ConnectionInformation
{
    public ConnectionState State { get; set; }

    public VpnConnectionState VpnConnection { get; set; } = VpnConnectionState.Empty;
}
