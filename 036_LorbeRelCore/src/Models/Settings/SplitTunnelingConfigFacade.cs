using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Reads the split tunneling settings where the app's split tunneling screen saves them (the
/// SplitTunnelingManager writes the app settings): the app runs no split tunneling migration into
/// the service's store, so IsMigrated is false.
/// </summary>
public sealed class SplitTunnelingConfigFacade : ISplitTunnelingConfigFacade
{
    private readonly IAppSettingsManager _appSettingsManager;

    public SplitTunnelingConfigFacade(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<bool> GetIsEnabled() => Task.FromResult(_appSettingsManager.Get().IsSplitTunnelingEnabled);

    public Task<ServiceSplitTunnelingMode> GetMode() => Task.FromResult(
        _appSettingsManager.Get().SplitTunnelingMode == SplitTunnelingMode.VpnEnabledForApps
            ? ServiceSplitTunnelingMode.VpnEnabledForApps
            : ServiceSplitTunnelingMode.VpnDisabledForApps);

    public Task<SplitTunnelingAppConfig[]> GetApps() => Task.FromResult(
        _appSettingsManager.Get().SplitTunnelingApps.Select(app => new SplitTunnelingAppConfig { Path = app.Path }).ToArray());

    public Task<bool> IsMigrated() => Task.FromResult(false);
}
