/*
 * Recovers the app side after the tunnel adapter reports a critical error. When a
 * ValsaliaAdapterCriticalError arrives for a logged-in user with the feature flag on, it asks for
 * a VPN reconnect to the previous server. It waits up to 15 seconds for Handle to see the
 * Connected state, then forces a Meshnet stop and restart if Meshnet is enabled or connected. The
 * _connectionTcs field links the two paths: the error handler creates and awaits it, and Handle
 * completes it when a VpnConnectionServiceStatusChanged notification reports Connected.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Messages.Network;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Services.Extensions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Vpn;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Meshnet;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Resiliency;

public class TelioCriticalEventHandler :
    ILegacyEventHandler<VpnConnectionServiceStatusChanged>
{
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly ILogger _logger;
    private readonly ICurrentUser _currentUser;
    private readonly IEventFacade _eventFacade;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// Null until the first reconnect, so Handle ignores Connected notifications before then; each
    /// reconnect replaces it with a fresh instance.
    /// </summary>
    private TaskCompletionSource<bool> _connectionTcs;
    private const int VpnConnectionTimeoutInSeconds = 15;

    public TelioCriticalEventHandler(
        IEventTarget events,
        IMeshnetStateController meshnetStateController,
        IVpnConnectionStateService vpnConnectionStateService,
        ILoggerFactory loggerFactory,
        IFeatureConfigFacade featureConfigFacade,
        ICurrentUser currentUser,
        IEventFacade eventFacade,
        IDeveloperAnalytics developerAnalytics)
    {
        _meshnetStateController = meshnetStateController;
        _vpnConnectionStateService = vpnConnectionStateService;
        _featureConfigFacade = featureConfigFacade;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
        _developerAnalytics = developerAnalytics;
        _logger = loggerFactory.CreateLogger<TelioCriticalEventHandler>();

        // Critical errors reach ValsaliaCriticalErrorHandler through this subscription.
        events.Subscribe<ValsaliaAdapterCriticalError>(ValsaliaCriticalErrorHandler);
    }

    private async Task ValsaliaCriticalErrorHandler(
        ValsaliaAdapterCriticalError _,
        CancellationToken __)
    {
        // Both the login check and the feature flag must pass before anything is sent or
        // restarted.
        if (!_currentUser.IsLoggedIn())
        {
            _logger.LogInformation("User not logged in. Skipping.");
            return;
        }

        var isEnabled = await _featureConfigFacade.IsTelioCriticalEventHandlingEnabled();
        if (!isEnabled)
        {
            return;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent(
            name: "App side telio critical error",
            logLevel: LogLevel.Information,
            value: 0);

        _logger.LogInformation("Handling libtelio critical event on app side");

        var vpnState = _vpnConnectionStateService.CurrentState;
        if (vpnState.IsValsaLiaVPNServerActive())
        {
            // The token source is disposed when this block ends, after the wait below has finished
            // or timed out.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(VpnConnectionTimeoutInSeconds));

            // The completion source is created before the reconnect is published, so a Connected
            // notification that arrives while publishing still completes it.
            _connectionTcs = new TaskCompletionSource<bool>();

            // After 15 seconds the wait is cancelled; TrySetCanceled does nothing if Connected
            // already completed it.
            cts.Token.Register(() =>
            {
                _connectionTcs.TrySetCanceled();
            });

            _developerAnalytics.SendDeveloperAnalyticsEvent(
                name: "Telio critical VPN reconnect",
                logLevel: LogLevel.Information,
                value: 0);

            _logger.LogInformation("Reconnecting to VPN server because of libtelio critical error");

            // ReusePreviousServer keeps the same server, and TelioAdapterFailure marks the
            // disconnect data as caused by the adapter.
            await _eventFacade.PublishAsync(new LegacyReconnectRequested(
                new VpnReconnectRequested
                {
                    ReusePreviousServer = true,
                    DisconnectAnalyticsData = new DisconnectAnalyticsData
                    {
                        TelioAdapterFailure = true,
                    }
                }
            ));

            try
            {
                // A timeout makes this await throw a cancellation exception, which is only logged.
                // The Meshnet step below runs whether or not the reconnect succeeded.
                await _connectionTcs.Task;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Timeout while waiting for VPN reconnect");
            }
        }

        // This step also runs when no VPN server was active and the reconnect branch was skipped.
        MeshnetState userMeshnetState = await _meshnetStateController.GetMeshnetState();
        if (userMeshnetState is MeshnetState.Enabled or MeshnetState.Connected)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent(
                name: "Telio critical Meshnet restart",
                logLevel: LogLevel.Information,
                value: 0);

            _logger.LogInformation("Meshnet synchronization triggered because of libtelio critical error");

            // A forced stop followed by a synchronization without force brings Meshnet down and
            // back up, in that order.
            await _meshnetStateController.Synchronize(forceStop: true);
            await _meshnetStateController.Synchronize(forceStop: false);
        }
    }

    public Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken cancellationToken)
    {
        // Other VPN states are ignored. A repeated Connected after completion has no effect,
        // because TrySetResult does not throw.
        if (notification.State == VpnState.Connected)
        {
            _connectionTcs?.TrySetResult(true);
        }

        return Task.CompletedTask;
    }
}
