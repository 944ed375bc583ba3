/*
 * Scores being connected through the VPN, with the highest weight of the shown features, and
 * starts a quick connection on request. Connection state comes from the UI connection object each
 * time; no state is cached. The UiConnectionStateChanged handler refreshes the UI on Connecting,
 * Disconnected and Connected. Only Disconnected and Connected also trigger a score recalculation;
 * any other state is ignored.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class ConnectToVPNSecurityFeature : IConnectToVPNSecurityFeature, IEventHandler<UiConnectionStateChanged>
{
    private readonly IUiVpnConnection _connection;
    private readonly IEventFacade _eventFacade;

    public ConnectToVPNSecurityFeature(IUiVpnConnection connection, IEventFacade eventFacade)
    {
        _connection = connection;
        _eventFacade = eventFacade;
    }

    public int Weight => 3;

    public Task<bool> IsAvailable()
    {
        return Task.FromResult(true);
    }

    public async Task<bool> IsEnabled()
    {
        UiConnectionState vpnState = await _connection.State();
        // A null state or any state other than Connected returns false before ServerDescription is
        // touched.
        if (vpnState == null || vpnState.State != VpnState.Connected)
        {
            return false;
        }

        // A connection that goes through an exit node counts as not enabled, so it adds nothing to
        // the score's numerator.
        return vpnState.ServerDescription.ServerConnectRelatedInfo.IsExitNode == false;
    }

    public async Task<VpnState> GetVpnState()
    {
        UiConnectionState vpnState = await _connection.State();
        return vpnState.State;
    }

    public async Task Connect(string calledFrom)
    {
        UiConnectionState vpnState = await _connection.State();
        // An existing connection is dropped first, so QuickConnectAsync always starts from a
        // disconnected state. calledFrom is passed only to QuickConnectAsync.
        if (vpnState.State == VpnState.Connected)
        {
            await _connection.Disconnect();
        }

        await _connection.QuickConnectAsync(calledFrom);
    }

    public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
    {
        switch (notification.State.State)
        {
            case VpnState.Connecting:
                await _eventFacade.PublishOnUIThreadAsync(new VpnConnectionFeatureStateChangedMessage(), nameof(Handle), 69);
                break;
            case VpnState.Disconnected:
            case VpnState.Connected:
                await _eventFacade.PublishOnUIThreadAsync(new VpnConnectionFeatureStateChangedMessage(), nameof(Handle), 75);
                // The UI message is awaited, but the score recalculation runs fire-and-forget
                // after it.
                _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
                break;
        }

        await Task.CompletedTask;
    }
}
