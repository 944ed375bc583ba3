/*
 * Compares the app's entry assembly version with the version reported by the background service,
 * and restarts whichever side is older. The constructor subscribes to the checker's
 * VersionResolved event, and OnAfterStartup starts the checker. Each resolved version stops the
 * checker: equal versions do nothing, a newer app restarts the service, and a newer service
 * restarts the app. The lock together with _isAppRestarting lets at most one app restart be
 * requested even when events overlap. Dispose removes the subscription.
 */
using System;
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.Resiliency.VersionCheck;

public class AppVersionSynchronizer : IAfterStartup, IAppEvent, IDisposable
{
    private readonly ISandboxAssembliesCacheProvider _sandboxAssembliesCacheProvider;
    private readonly ILifeCycleManager _lifeCycleManager;
    private readonly IServiceVersionChecker _serviceVersionChecker;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ICrashReporting _crashReporting;
    private readonly AsyncLock _lock = new();
    private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    private bool _isAppRestarting;
    
    public AppVersionSynchronizer(
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
        ILifeCycleManager lifeCycleManager,
        IServiceVersionChecker serviceVersionChecker,
        IBridaLiaAnalytics analytics,
        ICrashReporting crashReporting)
    {
        _sandboxAssembliesCacheProvider = sandboxAssembliesCacheProvider;
        _lifeCycleManager = lifeCycleManager;
        _serviceVersionChecker = serviceVersionChecker;
        _analytics = analytics;
        _crashReporting = crashReporting;
        _serviceVersionChecker.VersionResolved += OnServiceVersionResolved;
    }
    
    public async Task OnAfterStartup()
    {
        _serviceVersionChecker.Start();
        await Task.CompletedTask;
    }
    
    private async void OnServiceVersionResolved(object? sender, Version serviceVersion)
    {
        // Checked before the lock so events arriving after a restart request return at once. It is
        // checked again after the lock because the flag may be set while this call waits.
        if (_isAppRestarting)
        {
            return;
        }
        // lock is required because we are in async void 
        using var _ = await _lock.LockAsync();
        
        if (_isAppRestarting)
        {
            return;
        }
        
        await SynchronizeVersions(serviceVersion);
    }
    
    private async Task SynchronizeVersions(Version serviceVersion)
    {
        try
        {
            var appVersion = _sandboxAssembliesCacheProvider.EntryAssemblyVersionObject();
            
            // A null version is only logged and the checker keeps running, so a later check can
            // still resolve.
            if (serviceVersion == null)
            {
                _analytics.LogInfo("Service version was null");
                return;
            }
            
            // Stopped as soon as a version is known, whatever the comparison. Status-change events
            // in the checker can still raise VersionResolved after this.
            _serviceVersionChecker.Stop();

            if (appVersion == serviceVersion)
            {
                return;
            }

            _logger.Warn("Version mismatch, app: {app}, service: {service}", appVersion, serviceVersion);
            if (appVersion > serviceVersion)
            {
                _analytics.LogInfo("App version newer");
                await _lifeCycleManager.RestartService();
                return;
            }
            if (appVersion < serviceVersion)
            {
                _analytics.LogInfo("Service version newer");
                // The flag is set before RestartApp so any event already waiting on the lock
                // returns without acting.
                _isAppRestarting = true;
                _lifeCycleManager.RestartApp();
                return;
            }
        }
        catch (Exception e)
        {
            // Exceptions are reported and not rethrown. This method runs under an async void
            // handler, where an escaping exception would reach the synchronization context.
            _crashReporting.SendException(new VersionSynchronisationException(e, $"assemblies provider: {_sandboxAssembliesCacheProvider}, entry assembly: {_sandboxAssembliesCacheProvider?.EntryAssembly}, exec path: {_sandboxAssembliesCacheProvider?.ExecutablePath}, serviceVersion: {serviceVersion}"));
        }
    }

    public void Dispose()
    {
        _serviceVersionChecker.VersionResolved -= OnServiceVersionResolved;
    }
}
