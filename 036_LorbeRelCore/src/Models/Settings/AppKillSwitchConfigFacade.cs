/*
 * Serves the app kill switch on/off flag and app list from one of two backends. Each call awaits
 * the migration status to choose: after migration it uses the config store, and before migration
 * it uses the legacy settings manager. Every getter and setter goes through IsMigrated first, so a
 * migration that completes while the app runs takes effect on the next call. The legacy path
 * converts between KillSwitchApp and AppInfo in both directions.
 */
using LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Reads and writes go to the new store once its migration has run and to the legacy settings
/// before that, so a value written is the one read back.
/// </summary>
public sealed class AppKillSwitchConfigFacade : IAppKillSwitchConfigFacade
{
    private readonly ILogger<AppKillSwitchConfigFacade> _logger;

    private readonly IAppKillSwitchConfigStore _store;
    private readonly AppKillSwitchMigrationStatus _migrationStatus;
    private readonly IAppSettingsManager _appSettingsManager;
    /// <summary>
    /// Set the first time a call finds the migration not yet run, so later fallbacks skip the log
    /// line; volatile makes that write visible to other threads.
    /// </summary>
    private volatile bool _fallbackLogged;

    public AppKillSwitchConfigFacade(
        IAppKillSwitchConfigStore store,
        AppKillSwitchMigrationStatus migrationStatus,
        IAppSettingsManager appSettingsManager,
        ILogger<AppKillSwitchConfigFacade> logger)
    {
        _store = store;
        _migrationStatus = migrationStatus;
        _appSettingsManager = appSettingsManager;
        _logger = logger;
    }

    public async Task<bool> GetIsEnabled()
    {
        if (await IsMigrated())
        {
            return await _store.GetIsEnabled();
        }

        return _appSettingsManager.Get().KillSwitch;
    }

    public async Task<KillSwitchApp[]> GetApps()
    {
        if (await IsMigrated())
        {
            // A store holding no list yields an empty array, so this branch never returns null.
            return await _store.GetApps() ?? Array.Empty<KillSwitchApp>();
        }

        return _appSettingsManager.Get().KillSwitchApps.SelectToArray(KillSwitchApp.FromAppInfo);
    }

    public async Task SetIsEnabled(bool value)
    {
        if (await IsMigrated())
        {
            await _store.SetIsEnabled(value);
            return;
        }

        _appSettingsManager.Save(s => s.KillSwitch = value);
    }

    public async Task SetApps(KillSwitchApp[] value)
    {
        if (await IsMigrated())
        {
            await _store.SetApps(value);
            return;
        }

        // The legacy settings hold a list of AppInfo, so each app is converted back. A null value
        // makes Select throw here, while the migrated branch passes it to the store unchanged.
        _appSettingsManager.Save(s => s.KillSwitchApps = value.Select(app => app.ToAppInfo()).ToList());
    }

    private async Task<bool> IsMigrated()
    {
        if (await _migrationStatus.HasRun().ConfigureAwait(false))
        {
            return true;
        }

        if (!_fallbackLogged)
        {
            _fallbackLogged = true;
            _logger.LogInformation("App kill switch settings are not migrated yet, reading them from SettingsDto");
        }

        return false;
    }
}
