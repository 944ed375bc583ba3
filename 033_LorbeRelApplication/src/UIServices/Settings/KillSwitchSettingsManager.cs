/*
 * Gives one entry point for two kill switches: the system-wide internet kill switch and the
 * per-app kill switch with its app list. Each change is sent to the service settings manager and
 * mirrored in local config stores. It then publishes InternetKillSwitchChanged or
 * AppKillSwitchChanged, which listeners use to re-read state. Toggling the internet kill switch or
 * the leak block runs through retry policies that treat a false result as a failure. A flag set by
 * TemporarilyDisableKillSwitch and checked by RestoreInternetKillSwitch pairs those two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using Polly;
using Polly.Retry;

namespace LorbeRel.Application.UIServices.Settings;

public class KillSwitchSettingsManager : IKillSwitchSettingsManager
{
    private const int TimesToRetryToToggleKS = 3;

    private readonly IServiceSettingsManager _settingsManager;
    private readonly IAppKillSwitchConfigFacade _appKillSwitchConfig;
    private readonly IInternetKillSwitchConfigStore _internetKillSwitchConfigStore;
    /// <summary>
    /// Holds a single entry, the executable path from the assemblies cache provider; it is passed
    /// with every internet kill switch change and with ApplyStoredSettings.
    /// </summary>
    private readonly List<string> _appsToWhiteList;
    private readonly IFileIO _fileIO;
    private readonly IAppSettingsManager _appSettings;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<KillSwitchSettingsManager> _logger;
    private readonly AsyncRetryPolicy<bool> _leakBlockPolicy;
    private readonly AsyncRetryPolicy<bool> _killSwitchPolicy;
    /// <summary>
    /// Set by TemporarilyDisableKillSwitch and cleared only in RestoreInternetKillSwitch after it
    /// re-enables the switch.
    /// </summary>
    private bool _temporaryDisabledForAuthentification = false;

    public KillSwitchSettingsManager(
        IServiceSettingsManager settingsManager,
        IAppKillSwitchConfigFacade appKillSwitchConfig,
        IInternetKillSwitchConfigStore internetKillSwitchConfigStore,
        IFileIO fileIO,
        IAppSettingsManager appSettings,
        ISandboxAssembliesCacheProvider assembliesCacheProvider,
        IEventFacade eventFacade,
        ILogger<KillSwitchSettingsManager> logger)
    {
        _settingsManager = settingsManager;
        _appKillSwitchConfig = appKillSwitchConfig;
        _internetKillSwitchConfigStore = internetKillSwitchConfigStore;
        _fileIO = fileIO;
        _appSettings = appSettings;
        _eventFacade = eventFacade;
        _logger = logger;
        _appsToWhiteList = new List<string>(1) { assembliesCacheProvider.ExecutablePath };

        // RetryAsync(3) permits up to four attempts, logging retryCount 1 to 3; only false results
        // are retried, so an exception thrown by the leak block call is not retried.
        _leakBlockPolicy = Policy.HandleResult<bool>(isToggled => !isToggled)
            .RetryAsync(TimesToRetryToToggleKS,
                (_, retryCount) =>
                {
                    _logger.LogWarning("Failed to toggle leak block, retrying: {retryCount}", retryCount);
                });
        _killSwitchPolicy = Policy.HandleResult<bool>(isToggled => !isToggled)
            .RetryAsync(TimesToRetryToToggleKS,
                (_, retryCount) =>
                {
                    _logger.LogWarning("Failed to toggle Internet Kill Switch, retrying: {retryCount}", retryCount);
                });
    }

    public async Task<bool> SetInternetKillSwitch(bool enable)
    {
        // Exceptions are caught and turned into false so the policy retries them; for example,
        // three failures then a success returns true, while four failures return false.
        bool isSet = await _killSwitchPolicy.ExecuteAsync(async () =>
        {
            try
            {
                await _settingsManager.SetInternetKillSwitch(enable, _appsToWhiteList);
                return true;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to toggle internet kill switch");
            }

            return false;
        });

        // The local store and the event are updated only after the service accepted the change; on
        // failure the stored state stays as it was.
        if (isSet)
        {
            // The screen and the sign-in lift read the state from this store.
            await _internetKillSwitchConfigStore.SetIsEnabled(enable);
            await _eventFacade.Publish(new InternetKillSwitchChanged());
        }

        return isSet;
    }

    public async Task SetKillSwitch(bool enabled)
    {
        // The config flag is stored before the service is called with the current app list, and
        // there is no retry, so an exception from the service leaves the new flag stored.
        await _appKillSwitchConfig.SetIsEnabled(enabled);
        await _settingsManager.SetKillSwitch(enabled, await GetKillSwitchApps());
        await _eventFacade.Publish(new AppKillSwitchChanged());
    }

    public Task SetKillSwitchApps(AppInfo[] apps)
    {
        return SaveKillSwitchApps(apps);
    }

    public async Task RemoveKillSwitchApp(AppInfo appInfo)
    {
        // Every entry equal to appInfo is removed, and then the shortened list is saved through
        // the shared save path.
        var apps = (await GetKillSwitchApps()).Where(a => !a.Equals(appInfo)).ToArray();
        await SaveKillSwitchApps(apps);
    }

    public async Task<AppInfo[]> GetKillSwitchApps()
    {
        return (await _appKillSwitchConfig.GetApps()).SelectToArray(app => app.ToAppInfo());
    }

    public Task PauseAppKillSwitch()
    {
        return _settingsManager.PauseKillSwitch();
    }

    public Task UnpauseAppKillSwitch()
    {
        return _settingsManager.UnpauseKillSwitch();
    }

    public Task<bool> IsAppKillSwitchEnabled()
    {
        return _appKillSwitchConfig.GetIsEnabled();
    }

    public Task<bool> GetInternetKillSwitchEnabled()
    {
        return _internetKillSwitchConfigStore.GetIsEnabled();
    }

    public Task ApplyStoredSettings()
    {
        return _settingsManager.ApplyStoredKillSwitchSettings(_appsToWhiteList);
    }

    public async Task<AppInfo[]> RemoveNonexistentKillSwitchApps()
    {
        var apps = await GetKillSwitchApps();
        // Apps whose path no longer exists are dropped, and the list is written back only when
        // something was removed.
        var existingApps = apps.Where(app => _fileIO.Exists(app.Path)).ToArray();

        if (existingApps.Length != apps.Length)
        {
            await SaveKillSwitchApps(existingApps);
        }

        return existingApps;
    }

    public async Task<bool> TemporarilyDisableKillSwitch()
    {
        // The flag is set before the attempt, so a later restore still tries to re-enable even if
        // this disable returned false.
        _temporaryDisabledForAuthentification = true;

        return await SetInternetKillSwitch(false);
    }

    public async Task RestoreInternetKillSwitch()
    {
        // The result of the re-enable is not checked; the flag is cleared either way, so a second
        // restore does nothing.
        if (_temporaryDisabledForAuthentification)
        {
            await SetInternetKillSwitch(true);
            _temporaryDisabledForAuthentification = false;
        }
    }

    public async Task<bool> ToggleInternetUsingLeakBlock(bool enable)
    {
        // No exception handler wraps this call, so a thrown exception ends the retries and reaches
        // the caller.
        return await _leakBlockPolicy.ExecuteAsync(async () =>
        {
            return await _settingsManager.ToggleInternetUsingLeakBlock(enable);
        });
    }

    public bool IsInternetKillSwitchEnabled()
    {
        // Reads the cached store value synchronously, unlike GetInternetKillSwitchEnabled, which
        // reads the store asynchronously.
        return _internetKillSwitchConfigStore.Cached.IsEnabled;
    }

    public bool IsInternetKillSwitchInFullMode()
    {
        return _appSettings.Get().InternetKillSwitchInFullMode;
    }

    public Task<bool> IsLeakBlockEnabled()
    {
        return _settingsManager.IsLeakBlockEnabled();
    }

    public Task<bool> TemporarilyEnableInternetUsingLeakBlock()
    {
        return ToggleInternetUsingLeakBlock(true);
    }

    /// <summary>
    /// Shared by every app list change: it stores the converted list, pushes the list to the
    /// service with the stored enabled flag, and then publishes AppKillSwitchChanged.
    /// </summary>
    private async Task SaveKillSwitchApps(AppInfo[] apps)
    {
        await _appKillSwitchConfig.SetApps(apps.SelectToArray(KillSwitchApp.FromAppInfo));
        await _settingsManager.SetKillSwitch(await IsAppKillSwitchEnabled(), apps);
        await _eventFacade.Publish(new AppKillSwitchChanged());
    }
}
