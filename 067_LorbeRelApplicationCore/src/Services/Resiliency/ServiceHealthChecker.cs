/*
 * Tracks the health of the background service and pushes each status change to the status
 * notifier. It combines the service controller's status with the service channel's own readiness
 * and restart request. After startup a periodic task polls the status, and pipe discovery events
 * force updates when the service's pipe appears or disappears. UpdateServiceStatus is where
 * LastServiceStatus is recorded, where the polling period switches between 10 and 30 seconds, and
 * where IsServiceConfigured is cleared when the service leaves Ready. ServicePreferencesHandler
 * sets IsServiceConfigured back to true after pushing settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using Melranex.Communication.Ipc.Helpers.Discovery;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Resiliency;

public class ServiceHealthChecker : IServiceHealthChecker, IDisposable, IAfterStartup
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private readonly IServiceController _serviceController;
    private readonly IPeriodicTask _periodicTask;
    private readonly IServiceChannelStatusClient _serviceChannelStatusClient;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private readonly IPipeDiscoveryMonitor _discoveryMonitor;
    private readonly ICrashReporting _crashReporting;
    private readonly IServiceStatusNotifier _serviceStatusNotifier;
    /// <summary>
    /// The task is created with the 10-second period, which is used again once the service is Ready
    /// and configured. The 30-second period is used after a change to any other status.
    /// </summary>
    private static readonly TimeSpan _serviceHealthCheckerMinPeriod = TimeSpan.FromSeconds(10);
    private static readonly TimeSpan _serviceHealthCheckerMaxPeriod = TimeSpan.FromSeconds(30);

    public ServiceHealthChecker(
        IServiceController serviceController,
        IServiceChannelStatusClient serviceChannelStatusClient,
        IEventFacade eventFacade,
        IFeatureConfigFacade featureConfigFacade,
        IPipeDiscoveryMonitor pipeDiscoveryMonitor,
        IPeriodicTaskFactory periodicTaskFactory,
        ICrashReporting crashReporting,
        IServiceStatusNotifier serviceStatusNotifier)
    {
        _serviceController = serviceController;
        _serviceChannelStatusClient = serviceChannelStatusClient;
        // Starts as -1 cast to the enum, so a first reported status that differs from it goes
        // through the full change path, including the notification.
        LastServiceStatus = (ServiceStatus)(-1);
        IsServiceConfigured = false;
        AppIsBooted = false;
        _eventFacade = eventFacade;
        _featureConfigFacade = featureConfigFacade;
        _discoveryMonitor = pipeDiscoveryMonitor;
        _eventFacade = eventFacade;
        _crashReporting = crashReporting;
        _serviceStatusNotifier = serviceStatusNotifier;
        _periodicTask = periodicTaskFactory.Create(_serviceHealthCheckerMinPeriod);
    }

    public async Task OnAfterStartup()
    {
        _periodicTask.Start(CheckServiceStatus, true);
        _discoveryMonitor.OnPipeAdded += OnAddGrpcPipe;
        _discoveryMonitor.OnPipeRemoved += OnGrpcPipeRemoved;
        _discoveryMonitor.InitialSetup();

        // One-shot timer: with AutoReset false it fires once, 30 seconds after startup, and only
        // sets AppIsBooted.
        var timer = new Timer()
        {
            AutoReset = false,
            Interval = new TimeSpan(0, 0, 30).TotalMilliseconds
        };
        timer.Elapsed += OnAppBooted;
        timer.Start();
    }

    private void OnAppBooted(object sender, ElapsedEventArgs e)
    {
        AppIsBooted = true;
    }

    private async Task OnAddGrpcPipe(string channelName, string capability)
    {
        switch (capability)
        {
            case "LorbeRelService":
                // A new service pipe moves the status to Unknown. When the last status was
                // something else, the next poll that yields a concrete status counts as a change
                // and notifies again.
                await UpdateServiceStatus(ServiceStatus.Unknown);
                break;
            case "ThreatProtectionServerIpc":
                _log.Info("TP IPC channel started");
                break;
            default:
                break;
        }
    }

    private async Task OnGrpcPipeRemoved(string channelName, string capability)
    {
        switch (capability)
        {
            case "LorbeRelService":
                // Another pipe of this capability still exists, so the status is left untouched.
                if (_discoveryMonitor.ChannelsOfCapability(capability).Length != 0)
                {
                    return;
                }

                await UpdateServiceStatus(ServiceStatus.NotReady);
                break;
            case "ThreatProtectionServerIpc":
                var channels = _discoveryMonitor.ChannelsOfCapability(capability);
                if (channels.Length == 0)
                {
                    _log.Info("TP IPC channel stopped");
                    _eventFacade.Publish(new ThreatProtectionSynchronizationRequested()).SafeIgnore();
                    break;
                }

                // Channels remain after a threat protection pipe was removed. This case is sent to
                // crash reporting with the remaining channel names, and no synchronization is
                // requested.
                _crashReporting.SendException(
                    new UnableToStopThreatProtectionException(
                        $"TP IPC channel stopped, but there still left channels: {string.Join(", ", channels)}"));
                break;
            default:
                break;
        }
    }

    public async Task<ServiceStatus> GetServiceStatus()
    {
        return await GetServiceAndChannelStatus();
    }

    public ServiceStatus LastServiceStatus { get; private set; }

    public bool AppIsBooted { get; private set; }

    public bool IsServiceConfigured { get; set; }

    /// <summary>
    /// Ready alone is not enough; the stored settings must also have been pushed, which sets
    /// IsServiceConfigured.
    /// </summary>
    public bool IsServiceReady => LastServiceStatus == ServiceStatus.Ready && IsServiceConfigured;

    private async Task CheckServiceStatus()
    {
        var serviceStatus = await GetServiceAndChannelStatus();
        await UpdateServiceStatus(serviceStatus);
    }

    public async Task UpdateServiceStatus(ServiceStatus newStatus)
    {
        if (newStatus != LastServiceStatus)
        {
            _log.Info($"Service status changed to {newStatus}");

            // A change away from Ready slows polling and marks the service unconfigured, so
            // settings get pushed again at the next Ready. A change to Ready keeps the current
            // period unless the service is already configured.
            if (newStatus != ServiceStatus.Ready)
            {
                _periodicTask.SetInterval(_serviceHealthCheckerMaxPeriod);
                IsServiceConfigured = false;
            }
            else if (IsServiceConfigured)
            {
                _periodicTask.SetInterval(_serviceHealthCheckerMinPeriod);
            }

            // Handlers run before LastServiceStatus is updated, so while they run,
            // LastServiceStatus and IsServiceReady still reflect the previous status.
            await _serviceStatusNotifier.Notify(new ServiceStatusChangedArguments(newStatus));
            LastServiceStatus = newStatus;
        }

        // Runs on every call, not only on a change, so each poll in NotReady or RestartNeeded
        // publishes the running status message again.
        if (newStatus == ServiceStatus.NotReady || newStatus == ServiceStatus.RestartNeeded)
        {
            _eventFacade.PublishOnUIThreadAsync(new ServiceRunningStatusMessage(newStatus)).SafeIgnore();
        }
    }

    private async Task<ServiceStatus> GetServiceAndChannelStatus()
    {
        var newStatus = _serviceController.GetServiceStatus();

        // When the channel reports ready, the controller status is ignored. Example: restart flow
        // allowed and restart requested gives RestartNeeded. With the restart flow disallowed the
        // result is Ready without asking about restarts. A channel that is not ready returns the
        // controller status as is.
        if (await _serviceChannelStatusClient.IsServiceReady())
        {
            var featureAvailable = await _featureConfigFacade.IsRestartFlowAllowed(System.Threading.CancellationToken.None);
            _log.Debug($"Is restart flow allowed: {featureAvailable}.");
            if (!featureAvailable)
            {
                return ServiceStatus.Ready;
            }

            var isServiceRestartRequested = await _serviceChannelStatusClient.IsRestartNeeded();
            _log.Debug($"Is service restart requested: {isServiceRestartRequested}.");

            return isServiceRestartRequested ? ServiceStatus.RestartNeeded : ServiceStatus.Ready;
        }

        return newStatus;
    }

    public void Dispose()
    {
        _discoveryMonitor.OnPipeAdded -= OnAddGrpcPipe;
        _discoveryMonitor.OnPipeRemoved -= OnGrpcPipeRemoved;
        _periodicTask.Dispose();
    }
}
