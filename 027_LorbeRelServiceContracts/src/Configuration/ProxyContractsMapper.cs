using LorbeRel.Service.Contracts.Models;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Shared;

namespace LorbeRel.Service.Contracts.Configuration;

/// <summary>
/// Converts service-proxy settings into the contract models the service stores and applies.
/// </summary>
public static class ProxyContractsMapper
{
    /// <summary>
    /// Each whitelisted path becomes one WhitelistedApp, keeping the proxy's order.
    /// </summary>
    public static InternetKillSwitchSettings Map(InternetKillSwitchSettingsProxy settings)
    {
        return new InternetKillSwitchSettings()
        {
            IsEnabled = settings.Enabled,
            WhitelistedApps = settings.WhitelistApps.SelectToArray(path => new WhitelistedApp(path))
        };
    }

    /// <summary>
    /// Each kill switch application becomes one AppInfo, keeping the proxy's order.
    /// </summary>
    public static KillSwitchSettings Map(KillSwitchSettingsProxy settings)
    {
        return new KillSwitchSettings
        {
            IsEnabled = settings.Enabled,
            Apps = settings.Applications.SelectToArray(a => new AppInfo
            {
                Name = a.Name,
                Path = a.Path,
                StartupArgs = a.StartupArgs,
                AppType = a.AppType
            })
        };
    }

    /// <summary>
    /// Copies every app field one to one; no filtering or deduplication happens here.
    /// </summary>
    public static SplitTunnelingSettings Map(SplitTunnelingSettingsProxy settings)
    {
        return new SplitTunnelingSettings
        {
            IsEnabled = settings.SplitTunnelingEnabled,
            Mode = settings.ServiceSplitTunnelingMode,
            Apps = settings.Apps.SelectToArray((SplitTunnelingApplicationProxy a) => new AppInfo
            {
                Path = a.Path,
                Name = a.Name,
                DisplayName = a.DisplayName,
                StartupArgs = a.StartupArgs,
                IconPath = a.IconPath,
                AppType = a.AppType
            })
        };
    }
}
