/*
 * Turns blocked DNS request tracing on or off in a separate service, reached over command and
 * query pipes, whenever the VPN connection state changes. Handle starts HandleDnsTracing without
 * waiting for it. HandleDnsTracing holds a one-slot semaphore and checks that the service channel
 * is ready. It then either asks whether the listener runs and starts it, or sends a stop. Start
 * and stop catch and log their own failures, so a failed command does not escape them. Before
 * shutdown a stop is sent directly, without taking the semaphore.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.TPLiteDnsRequestTracer;
using static LorbeRel.Service.Contracts.TPLiteDnsRequestTracer.TpLiteBlockedDnsRequestTracing;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer;

public sealed class BlockedDnsRequestTracingService :
    IEventHandler<VpnConnectionStateChanged>,
    IBeforeShutdown,
    IDisposable
{
    private readonly ILogger<BlockedDnsRequestTracingService> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelOptions;
    private readonly IAppSettings _settings;
    private readonly ICurrentUser _currentUser;
    private readonly ICommandSource _command;
    private readonly IQuerySource _querySource;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    /// <summary>
    /// One slot, so HandleDnsTracing calls run one at a time and a status query followed by a start
    /// cannot interleave with another state change's stop.
    /// </summary>
    private readonly SemaphoreSlim _semaphoreSlim;

    public BlockedDnsRequestTracingService(
        ILogger<BlockedDnsRequestTracingService> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelOptions,
        IAppSettings settings,
        ICurrentUser currentUser,
        ICommandSource command,
        IQuerySource querySource,
        IServiceChannelStatusClient serviceChannelStatusClient)
    {
        _logger = logger;
        _lorbeRelOptions = lorbeRelOptions;
        _settings = settings;
        _currentUser = currentUser;
        _command = command;
        _querySource = querySource;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        _semaphoreSlim = new SemaphoreSlim(1, 1);
    }

    /// <summary>
    /// Returns at once so the notification dispatcher is not held up by pipe calls; failures of the
    /// detached task are passed to SafeIgnore with the logger.
    /// </summary>
    public Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        _ = HandleDnsTracing(notification.State.State)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public async Task HandleDnsTracing(VpnState connectionState)
    {
        // The wait sits outside the try, so finally releases only a slot that was actually taken;
        // if the wait itself throws, the exception leaves the method.
        await _semaphoreSlim.WaitAsync();
        try
        {
            if (!_serviceChannelStatusClient.IsServiceStateReady)
            {
                _logger.LogWarning("Service state is not ready. Skipping blocked DNS request tracing.");
                return;
            }

            // Tracing starts only without an active subscription, with the listener not yet
            // running, the feature on, the VPN connected, CyberSec on, and at least one host. When
            // those conditions hold and the listener already runs, it is left running. Any
            // other case sends a stop, even when tracing is already stopped.
            if (!_currentUser.IsThreatProtectionSubscriptionActive() &&
                _lorbeRelOptions.CurrentValue.TPLiteStatsCollectionEnabled &&
                connectionState == VpnState.Connected &&
                _settings.Get<SettingsDto>().CyberSec &&
                _settings.Get<SettingsDto>().CyberSecHosts.Length > 0)
            {
                // Checking first keeps repeated Connected notifications from sending a second
                // start to a listener that is already running.
                if (!await IsBlockedDnsRequestListenerRunning())
                {
                    await StartTracing();
                }
            }
            else
            {
                await StopTracing();
            }
        }
        catch (Exception ex)
        {
            // Reached by failures of the status query, the readiness check or the settings reads;
            // start and stop handle their own failures.
            _logger.LogErrorReport(ex, "Error while turning on/off blocked DNS request tracing.");
        }
        finally
        {
            _semaphoreSlim.Release();
        }
    }

    private async Task<bool> IsBlockedDnsRequestListenerRunning()
    {
        // The error callback turns a pipe error into a ThreatProtectionLiteTracingException; no
        // cancellation is passed, so the query runs until the pipe answers or fails.
        var result = await _querySource
            .Query<IsListenerRunning, TpLiteBlockedDnsRequestListenerStatus>(
                new IsListenerRunning(),
                err => ThreatProtectionLiteTracingException.FromPipeError(err, "Failed to get TpLiteBlockedDnsRequestTracing status."),
                CancellationToken.None);
        return result.IsRunning;
    }

    private async Task StartTracing()
    {
        try
        {
            _logger.LogInformation("Starting blocked DNS request tracing.");
            // Sends the host list as read from settings at this moment, so hosts changed later
            // reach the listener only on a later start.
            await _command.Command<StartListener>(
                new StartListener(_settings.Get<SettingsDto>().CyberSecHosts),
                err => ThreatProtectionLiteTracingException.FromPipeError(err, "Failed to start TpLiteBlockedDnsRequestTracing."),
                CancellationToken.None);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to start blocked DNS request tracing.");
        }
    }

    private async Task StopTracing()
    {
        try
        {
            _logger.LogInformation("Stopping blocked DNS request tracing.");
            // Stop carries no data; the same pipe error mapping as start applies, and any failure
            // ends here, logged.
            await _command.Command(
                new StopListener(),
                err => ThreatProtectionLiteTracingException.FromPipeError(err, "Failed to stop TpLiteBlockedDnsRequestTracing."),
                CancellationToken.None);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to stop blocked DNS request tracing.");
        }
    }

    public void Dispose() => _semaphoreSlim.Dispose();

    /// <summary>
    /// Does not take the semaphore, so this stop can overlap a HandleDnsTracing call that is still
    /// in progress.
    /// </summary>
    public async Task OnBeforeShutdown(CancellationToken ct)
    {
        if (!_serviceChannelStatusClient.IsServiceStateReady)
        {
            _logger.LogWarning("Service state is not ready. Skipping stopping blocked DNS request tracing on shutdown.");
            return;
        }

        await StopTracing();
    }
}
