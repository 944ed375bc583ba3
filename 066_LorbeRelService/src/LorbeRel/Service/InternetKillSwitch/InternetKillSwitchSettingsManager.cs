using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Whitelist;
using LorbeRel.Service.Settings;
using ContractModels = LorbeRel.Service.Contracts.Models;
using StoredModels = LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.InternetKillSwitch;

/// <summary>
/// Stores the internet kill switch settings and applies them: while enabled and not paused, the
/// internet is blocked except for the whitelisted apps and the VPN adapters.
/// </summary>
public class InternetKillSwitchSettingsManager : IInternetKillSwitchSettingsManager
{
    private readonly ISettingsManager _settingsManager;
    private readonly IInternetKillSwitchManager _internetKillSwitchManager;
    private readonly IWhitelistedAppsProvider _whitelistedAppsProvider;
    private readonly IEnumerable<IVpnConfig> _vpnConfigs;
    private bool _isPaused;

    public InternetKillSwitchSettingsManager(
        ISettingsManager settingsManager,
        IInternetKillSwitchManager internetKillSwitchManager,
        IWhitelistedAppsProvider whitelistedAppsProvider,
        IEnumerable<IVpnConfig> vpnConfigs)
    {
        _settingsManager = settingsManager;
        _internetKillSwitchManager = internetKillSwitchManager;
        _whitelistedAppsProvider = whitelistedAppsProvider;
        _vpnConfigs = vpnConfigs;
    }

    /// <summary>
    /// The client sends no full-mode flag, so the stored one is kept.
    /// </summary>
    public Task SetInternetKillSwitch(ContractModels.InternetKillSwitchSettings settings)
    {
        _settingsManager.SetInternetKillSwitchSettings(new StoredModels.InternetKillSwitchSettings
        {
            IsEnabled = settings.IsEnabled,
            FullMode = _settingsManager.GetInternetKillSwitchSettings().FullMode,
            WhitelistedApps = settings.WhitelistedApps.Select(app => new StoredModels.WhitelistedApp(app.Path)).ToArray()
        });
        Apply(forceUpdateKillSwitch: true);
        return Task.CompletedTask;
    }

    public Task PauseKillSwitch()
    {
        _isPaused = true;
        _internetKillSwitchManager.EnableInternet();
        return Task.CompletedTask;
    }

    public Task UnpauseKillSwitch()
    {
        _isPaused = false;
        Apply(forceUpdateKillSwitch: false);
        return Task.CompletedTask;
    }

    private void Apply(bool forceUpdateKillSwitch)
    {
        var settings = _settingsManager.GetInternetKillSwitchSettings();
        if (!settings.IsEnabled || _isPaused)
        {
            _internetKillSwitchManager.EnableInternet();
            return;
        }

        var apps = settings.WhitelistedApps.Select(app => app.Path)
            .Concat(_whitelistedAppsProvider.GetWhitelistedApps())
            .Distinct()
            .ToArray();
        var adapters = _vpnConfigs.Select(config => config.AdapterDescription).Distinct().ToArray();
        _internetKillSwitchManager.DisableInternet(apps, adapters, forceUpdateKillSwitch);
    }
}
