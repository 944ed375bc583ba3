/*
 * Pairs the dashboard's ConnectionState with the VpnConnectionState it came from; as a record,
 * instances are equal when both properties are equal, which the service uses to skip unchanged
 * updates.
 */
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public record ConnectionInformation
    {
        public ConnectionState State { get; set; }

        public VpnConnectionState VpnConnection { get; set; } = VpnConnectionState.Empty;
    }
}
