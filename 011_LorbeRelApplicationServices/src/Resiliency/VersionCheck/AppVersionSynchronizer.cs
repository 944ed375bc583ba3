/*
 * Keeps the app and its background service on the same version. Each time the service becomes
 * Connected or Refreshed, it reads both versions and compares them. When they match, it clears its
 * memory and calls SetRestartAwaiterToFalse. When the app is newer, it restarts the service unless
 * something is using it, in which case it records why and reports the Updated status instead. When
 * the service is newer, it restarts the app. The _synchronizing flag stops overlapping runs, and
 * _handledServiceVersion limits restart attempts to one per mismatching service version.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Application.Services.Extensions;
using LorbeRel.Application.Services.Resiliency.PopupReason;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Resiliency;
using Liberation.Configuration;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public class AppVersionSynchronizer : IOnServiceStatusChange, IOrderedStep
{
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly ILifeCycleManager _lifeCycleManager;
    private readonly IServiceVersionProvider _serviceVersionProvider;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly ISilentServiceRestartChecker _silentServiceRestartChecker;
    private readonly IServicePopupReasonRecorder _popupReasonRecorder;
    private readonly ILogger<AppVersionSynchronizer> _logger;
    /// <summary>
    /// Zero when idle and one while a synchronization runs; changed only through Interlocked calls.
    /// </summary>
    private int _synchronizing;
    // In case the service can not be restarted (e.g., updated meshnet is enabled, but old service receives meshnet commands)
    // we do not want to restart it over and over again. Since version checking is based on PocEvent and updated based on events
    // we need to remember our attempt to restart the service. If the service version changes (e.g., service reported versions
    // is different from the one we obtain from the registry), we should restart it.
    private Version _handledServiceVersion = null;

    public AppVersionSynchronizer(
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        ILifeCycleManager lifeCycleManager,
        IServiceVersionProvider serviceVersionProvider,
        IServiceHealthChecker serviceHealthChecker,
        ISilentServiceRestartChecker silentServiceRestartChecker,
        IServicePopupReasonRecorder popupReasonRecorder,
        ILogger<AppVersionSynchronizer> logger)
    {
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _lifeCycleManager = lifeCycleManager;
        _serviceVersionProvider = serviceVersionProvider;
        _serviceHealthChecker = serviceHealthChecker;
        _silentServiceRestartChecker = silentServiceRestartChecker;
        _popupReasonRecorder = popupReasonRecorder;
        _logger = logger;
    }

    public int Weight => SequentialAppEventWeight.AppVersionSynchronizer;

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken)
    {
        // Other statuses, such as Stopped, do not trigger a check.
        if (status.Status is ServiceStatus.Connected or ServiceStatus.Refreshed)
        {
            _logger.LogInformation("Service reachable ({Status}), starting service synchronization checker", status.Status);
            await SynchronizeVersions();
        }
    }

    private async Task SynchronizeVersions()
    {
        // If a run is already in progress, the new trigger is dropped rather than queued, so a
        // status change during a run is not checked again.
        if (Interlocked.CompareExchange(ref _synchronizing, value: 1, comparand: 0) != 0)
        {
            return;
        }

        try
        {
            var serviceVersion = await _serviceVersionProvider.GetVersion();
            _logger.LogInformation("Service version: {Version}", serviceVersion);

            var appVersion = _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject();
            _logger.LogInformation("App version: {Version}", appVersion);

            await SynchronizeVersions(serviceVersion, appVersion);
        }
        finally
        {
            // Reset in finally so that a failure while reading versions does not block every later
            // check.
            Interlocked.Exchange(ref _synchronizing, value: 0);
        }
    }

    private async Task SynchronizeVersions(Version? serviceVersion, Version appVersion)
    {
        try
        {
            if (VersionExtensions.IsEmpty(serviceVersion))
            {
                // empty service versions can not be compared reliably, silently ignore those
                return;
            }

            // Version equality compares every component, so a match ends any earlier mismatch
            // handling.
            if (appVersion == serviceVersion)
            {
                // Clearing the remembered version means a later mismatch with a previously handled
                // version is tried again.
                _handledServiceVersion = null;
                await _lifeCycleManager.SetRestartAwaiterToFalse(CancellationToken.None);
            }
            else
            {
                if (serviceVersion == _handledServiceVersion)
                {
                    // we already tried to restart service
                    return;
                }

                // Remembered before restarting, so a blocked or failed restart is not repeated for
                // the same service version; a different version reported later starts a new
                // attempt.
                _handledServiceVersion = serviceVersion;

                _logger.LogWarning("Version mismatch, app: {AppVersion}, service: {ServiceVersion}",
                    appVersion,
                    serviceVersion);

                // For example, app 2.1.0 against service 2.0.5 takes this branch and restarts the
                // service, while against service 2.2.0 the next branch restarts the app.
                if (appVersion > serviceVersion)
                {
                    _logger.LogWarning("Restarting service");
                    await RestartService(serviceVersion);
                }
                else if (appVersion < serviceVersion)
                {
                    _logger.LogWarning("Restarting app");
                    RestartApp();
                }
            }
        }
        catch (Exception e)
        {
            // Every exception is caught here, reported with context and not rethrown; the
            // null-conditional reads keep a null provider from breaking this message.
            var exceptionContext =
                $"assemblies provider: {_sandboxAssembliesCacheProvider}, " +
                $"entry assembly: {_sandboxAssembliesCacheProvider?.EntryAssembly}, " +
                $"exec path: {_sandboxAssembliesCacheProvider?.ExecutablePath}, " +
                $"serviceVersion: {serviceVersion}";

            _logger.LogErrorReport(new VersionSynchronisationException(e, exceptionContext), $"Exception in synchronize versions: {exceptionContext}");
        }
    }

    private async Task RestartService(Version serviceVersion)
    {
        // Blockers are read at the moment of the restart, not when the mismatch was first seen.
        var serviceUsageBlockers = await _silentServiceRestartChecker.GetServiceUsageBlockers();
        var serviceUsageState = serviceUsageBlockers.DecidingState;

        switch (serviceUsageState)
        {
            // Any blocking state leaves the service running; the decision is recorded and the
            // status is set to Updated with the BroadcastStopped trigger.
            case ServiceUsageState.VpnBusy:
            case ServiceUsageState.KillSwitchEnabled:
            case ServiceUsageState.MeshnetEnabled:
            case ServiceUsageState.SplitTunnelingEnabled:
                // A failure to record the reason is only logged, so the status update below still
                // happens.
                try
                {
                    // Record decision for popup reason so customer support can see why user sees update expected popup.
                    _popupReasonRecorder.RecordVersionMismatchDecision(serviceUsageBlockers, serviceVersion);
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, "Failed to record version mismatch decision");
                }

                // Could not restart a service, notify the UI
                await _serviceHealthChecker.UpdateServiceStatus(
                    ServiceStatus.Updated,
                    ServiceStatusTrigger.BroadcastStopped);
                break;

            case ServiceUsageState.None:
                // Nothing is using the service, so it is restarted directly.
                await _lifeCycleManager.RestartService();
                break;
            default:
                // Any other state throws, and SynchronizeVersions catches and reports it.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void RestartApp()
    {
        _lifeCycleManager.RestartApp();
    }
}
