/*
 * Read-only view of the current connection: its state values, whether it is active, and the server
 * and connection parameters, each null when unknown. Two checks report whether the active
 * connection is in a given country group or city.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// The last known VPN connection state.
/// </summary>
public interface IVpnConnectionStateService
{
    VpnConnectionState CurrentState { get; }

    VpnState VpnState { get; }

    bool IsActive { get; }

    ServerDescription? ActiveServer { get; }

    UiConnectParameters? ConnectionParameters { get; }

    bool IsActiveInCountry(ICountryServerGroup country);

    bool IsActiveInCity(string city);
}
