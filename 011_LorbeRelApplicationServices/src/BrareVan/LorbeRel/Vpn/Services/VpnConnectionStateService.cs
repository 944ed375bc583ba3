/*
 * Holds the latest VPN connection state and derives every read-only view from it. State, activity,
 * server and parameters all read the same CurrentState, so they stay consistent with each other.
 * Handle replaces CurrentState from each UiConnectionStateChanged and only then publishes
 * VpnConnectionStateChanged with it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>
/// Keeps the last connection state the UI connection reported and passes each change on as
/// VpnConnectionStateChanged, so the state is already current when its handlers read it.
/// </summary>
public class VpnConnectionStateService : IVpnConnectionStateService, IEventHandler<UiConnectionStateChanged>
{
    private readonly IEventFacade _eventFacade;

    public VpnConnectionStateService(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Empty until the first UiConnectionStateChanged arrives.
    /// </summary>
    public VpnConnectionState CurrentState { get; private set; } = VpnConnectionState.Empty;

    public VpnState VpnState => CurrentState.State;

    /// <summary>
    /// Connected or Connecting, as the connection's IsUnderConnection.
    /// </summary>
    public bool IsActive => CurrentState.State is VpnState.Connected or VpnState.Connecting;

    public ServerDescription? ActiveServer => CurrentState.ActiveServer;

    public UiConnectParameters? ConnectionParameters => CurrentState.ConnectionParameters;

    public bool IsActiveInCountry(ICountryServerGroup country)
    {
        // A country matches only when the connection is active, the server has metadata, and both
        // CountryId and CountryCode agree; if either one differs, the result is false.
        var metaData = ActiveServer?.MetaData;
        return IsActive
               && metaData != null
               && metaData.CountryId == country.CountryId
               && metaData.CountryCode == country.CountryCode;
    }

    public bool IsActiveInCity(string city)
    {
        // With no active server, metaData is null and the check is false.
        var metaData = ActiveServer?.MetaData;
        return IsActive
               && metaData != null
               && metaData.CityName.EqualsIgnoringCase(city);
    }

    public Task Handle(UiConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        var state = notification.State;
        // The record's fourth field is set to null, not copied from the UI state.
        CurrentState = new VpnConnectionState(state.State, state.ServerDescription, state.ConnectionParameters, null);

        // Because the assignment comes first, anyone reading CurrentState during the event sees
        // the same state as the payload.
        return _eventFacade.Publish(new VpnConnectionStateChanged(CurrentState), cancellationToken);
    }
}
