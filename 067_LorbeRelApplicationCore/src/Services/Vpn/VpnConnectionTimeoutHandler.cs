/*
 * Enforces a connect timeout. Each Connecting status restarts a delayed task, and Disconnecting,
 * Disconnected or Connected aborts it. Every status is stored as the current status, and the
 * delayed callback reads that when it fires. If the connection is not Connected by then, the
 * callback publishes a Timeout VpnManagerErrorOccurred through the event facade, sends a meshnet
 * failure notification for exit nodes, and disconnects.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Vpn;

public class VpnConnectionTimeoutHandler : IEventHandler<VpnConnectionServiceStatusChanged>
{
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IDelayedTask _connectionTimeoutTask;
    private readonly IMessagingBus _messagingBus;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Starts as an empty status and is replaced on every status change. The timeout callback
    /// checks this value, not the status at the time of scheduling.
    /// </summary>
    private VpnConnectionStatus _currentStatus = VpnConnectionStatus.BuildEmptyStatus();

    public VpnConnectionTimeoutHandler(
        IVpnConnectionService vpnConnectionService,
        IDelayedTask delayedTask,
        IMessagingBus messagingBus,
        IEventFacade eventFacade)
    {
        _vpnConnectionService = vpnConnectionService;
        _messagingBus = messagingBus;
        _eventFacade = eventFacade;
        _connectionTimeoutTask = delayedTask;
    }

    private void StartConnectionTimeout(LorbeRel.Core.Models.Servers.ServerDescription server)
    {
        var timeout = server.ServerConnectRelatedInfo.IsExitNode
            ? TimeSpan.FromSeconds(30)
            : TimeSpan.FromSeconds(60);

        // Aborting before rescheduling lets a second Connecting restart the countdown instead of
        // leaving the earlier callback pending.
        _connectionTimeoutTask.Abort();
        _connectionTimeoutTask.SetInterval(timeout);
        _connectionTimeoutTask.Delay(RaiseErrorIfNotConnected);
    }

    private async Task RaiseErrorIfNotConnected()
    {
        if (_currentStatus.State == VpnState.Connected)
        {
            return;
        }

        try
        {
            if (_currentStatus.Description.ServerConnectRelatedInfo.IsExitNode)
            {
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceFailureNotification());
            }

            // The published error uses a zero duration and an empty connection id, with whatever
            // state is current when the timeout fires.
            RaiseErrorOccurred(new VpnManagerErrorOccurred(VpnErrorType.Timeout, TranslationKeys.HasTimedOut.GetValue(), _currentStatus.Description, _currentStatus.State, TimeSpan.Zero, Guid.Empty));
            // If the disconnect fails with one of the listed exception types, the failure is
            // swallowed; the error event has already been published by then.
            await _vpnConnectionService.Disconnect();
        }
        catch (Exception exception) when (exception is LorbeRelCoreException or OperationCanceledException or Melranex.Communication.Ipc.Annotations.MelranexClientGrpcException)
        {
            //Ignore messages away
        }
    }

    private void RaiseErrorOccurred(VpnManagerErrorOccurred notification)
    {
        // The publish task is not awaited, so the timeout callback goes on to disconnect without
        // waiting for handlers.
        _eventFacade.Publish(notification, CancellationToken.None).SafeIgnore();
    }

    public async Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken token)
    {
        _currentStatus = new VpnConnectionStatus(notification.State, notification.ServerDescription, notification.ConnectionId);
        switch (notification.State)
        {
            case VpnState.Connecting:
                StartConnectionTimeout(notification.ServerDescription);
                break;
            // Any of these states ends the connecting phase, so the pending timeout is cancelled.
            case VpnState.Disconnected:
            case VpnState.Disconnecting:
            case VpnState.Connected:
                _connectionTimeoutTask?.Abort();
                break;
        }

        await Task.CompletedTask;
    }
}
