/*
 * Makes sure the threat protection service is running before use, with one semaphore letting calls
 * through one at a time. If the feature is unavailable it returns false. If the service is neither
 * running nor pending, it can pause synchronisation and then starts the service, passing the
 * assembly version when that differs from the last run version stored in settings. If the service
 * is already running on this instance's first call, it reports an exception, stops the service and
 * returns false, and any exception also yields false.
 */
using System.Threading;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Shared;
using System.Threading.Tasks;
using System;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionPrelauncher : IThreatProtectionPrelauncher
{
    /// <summary>
    /// Static, so one semaphore is shared by every instance and only one Prelaunch runs at a time.
    /// It is released in the finally block on every path, including the early returns.
    /// </summary>
    private static readonly SemaphoreSlim Semaphore = new(1, 1);

    private readonly IThreatProtectionServiceRunner _runner;
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IThreatProtectionAssemblyVersionGetter _versionGetter;
    private readonly IThreatProtectionProxyClient _threatProtectionProxyClient;
    private readonly IAppSettingsManager _appSettings;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;
    private readonly ICrashReporting _crashReporting;

    /// <summary>
    /// A per-instance flag that stays true while calls return early because threat protection is
    /// unavailable. It is cleared by the first call that reaches either the start branch or the
    /// already-running branch.
    /// </summary>
    private bool firstPrelaunch = true;

    public ThreatProtectionPrelauncher(
        IThreatProtectionServiceRunner runner,
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        IThreatProtectionAssemblyVersionGetter versionGetter,
        IThreatProtectionProxyClient threatProtectionProxyClient,
        IAppSettingsManager appSettings,
        IEventFacade eventFacade,
        ICrashReporting crashReporting,
        ILoggerFactory loggerFactory)
    {
        _runner = runner;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _versionGetter = versionGetter;
        _threatProtectionProxyClient = threatProtectionProxyClient;
        _appSettings = appSettings;
        _eventFacade = eventFacade;
        _crashReporting = crashReporting;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }

    public async Task<bool> Prelaunch(bool pauseThreatProtectionSynchronization = true)
    {
        try
        {
            // Awaited inside the try, so the finally block below releases the semaphore on every
            // path.
            await Semaphore.WaitAsync();

            var isTpAvailable = await _threatProtectionAvailabilityCheck.IsAvailable();

            if (!isTpAvailable)
            {
                return false;
            }

            if (!_runner.IsRunningOrPending())
            {
                _log.LogInformation("ThreatProtection service is stopped when prelaunching - Starting Service");

                if (pauseThreatProtectionSynchronization)
                {
                    // Published without awaiting, and only on the path that starts the service.
                    _eventFacade.Publish(new PauseThreatProtectionSynchronizationRequested()).SafeIgnore();
                }

                var assemblyVersion = _versionGetter.GetAssemblyVersion();
                var lastUsedServiceVersion = GetLastUsedServiceVersion();

                // If the assembly reports version A and settings hold B, StartService receives A.
                // If both are A, it receives an empty string.
                var versionMismatch = assemblyVersion != lastUsedServiceVersion ? assemblyVersion : "";

                if (!string.IsNullOrWhiteSpace(versionMismatch))
                {
                    _log.LogInformation("Threat protection service version does not match, currently running version: {0}, assembly version: {1}", lastUsedServiceVersion, assemblyVersion);
                }

                await _runner.StartService(versionMismatch);
            }
            else if (firstPrelaunch)
            {
                // The flag is cleared before reporting. A later call that finds the service
                // running skips this branch and returns true.
                firstPrelaunch = false;
                _log.LogWarning("ThreatProtection already running on first prelaunch attempt");

                _crashReporting.SendException(new ThreatProtectionAlreadyRunningException("ThreatProtection already running on first prelaunch attempt."), true, true).SafeIgnore();
                await _threatProtectionProxyClient.StopThreatProtectionService();

                return false;
            }

            // Reached after starting the service, or when the service is already running on a call
            // after the first.
            firstPrelaunch = false;
            return true;
        }
        catch (Exception ex)
        {
            // Exceptions from the availability check, StartService or the stop call all end here
            // and return false.
            _log.LogError(ex, "Failed to prelaunch Threat Protection");
            return false;
        }
        finally
        {
            Semaphore.Release();
        }
    }

    private string GetLastUsedServiceVersion()
    {
        var appSettings = _appSettings.Get();
        return appSettings.LastRunThreatProtectionVersion;
    }
}
