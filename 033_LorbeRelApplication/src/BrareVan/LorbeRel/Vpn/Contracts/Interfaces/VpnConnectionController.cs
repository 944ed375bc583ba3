using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

#nullable enable
/// <summary>
/// Connects, disconnects and reconnects the VPN on the user's behalf through the app's VPN
/// connection (IUiVpnConnection, which runs the compatibility checks and connect analytics), and
/// carries out the same three requests when they arrive over the in-process event bus.
/// </summary>
public sealed class VpnConnectionController : IVpnConnectionController,
    IEventHandler<LegacyConnectionRequested>,
    IEventHandler<LegacyDisconnectRequested>,
    IEventHandler<LegacyReconnectRequested>
{
    private const string ReconnectCalledFrom = "reconnect";

    private readonly IUiVpnConnection _vpnConnection;
    private readonly IMessagingBus _messagingBus;
    private readonly IEventFacade _eventFacade;

    public VpnConnectionController(IUiVpnConnection vpnConnection, IMessagingBus messagingBus, IEventFacade eventFacade)
    {
        _vpnConnection = vpnConnection;
        _messagingBus = messagingBus;
        _eventFacade = eventFacade;
    }

    public Task Connect(UiConnectParameters parameters) => _vpnConnection.Connect(parameters);

    public Task QuickConnectAsync(string calledFrom) => _vpnConnection.QuickConnectAsync(calledFrom);

    /// <summary>
    /// The analytics data, when given, is reported as the user's disconnect intent (an adapter failure
    /// marks it as automatic) before the app's VPN connection disconnects.
    /// </summary>
    public Task Disconnect(DisconnectAnalyticsData? analyticsData = null)
    {
        if (analyticsData != null)
        {
            _messagingBus.RaiseEvent(new UiDisconnectIntentNotification(analyticsData.TelioAdapterFailure)).SafeIgnore();
        }

        return _vpnConnection.Disconnect();
    }

    /// <summary>
    /// Disconnects and connects again with the parameters of the last connection (on the same server
    /// when the request asks for it); with no earlier connection it connects to the recommended
    /// server.
    /// </summary>
    public async Task Reconnect(VpnReconnectRequested request)
    {
        var state = await _vpnConnection.State();
        var parameters = state.ConnectionParameters?.Clone() as UiConnectParameters;
        if (parameters != null && request.ReusePreviousServer && state.ServerDescription != null)
        {
            parameters.DirectServerToConnect = state.ServerDescription;
        }

        // The connect starts once the service reports the connection down (quick connect does
        // nothing while a connection is active).
        var disconnected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        Func<VpnConnectionStatusChanged, CancellationToken, Task> onStatus = (e, _) =>
        {
            if (e.State == VpnState.Disconnected)
            {
                disconnected.TrySetResult(true);
            }

            return Task.CompletedTask;
        };
        _eventFacade.Subscribe(onStatus);
        try
        {
            await Disconnect(request.DisconnectAnalyticsData);
            if (_vpnConnection.IsActive())
            {
                await disconnected.Task;
            }
        }
        finally
        {
            _eventFacade.Unsubscribe(onStatus);
        }

        if (parameters == null)
        {
            await QuickConnectAsync(ReconnectCalledFrom);
            return;
        }

        await Connect(parameters);
    }

    public Task Handle(LegacyConnectionRequested @event, CancellationToken cancellationToken) => Connect(@event.Parameters);

    public Task Handle(LegacyDisconnectRequested @event, CancellationToken cancellationToken) => Disconnect(@event.AnalyticsData);

    public Task Handle(LegacyReconnectRequested @event, CancellationToken cancellationToken) => Reconnect(@event.Request);
}
#nullable restore
