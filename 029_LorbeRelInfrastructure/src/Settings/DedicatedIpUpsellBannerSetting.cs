using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Whether the dedicated IP upsell banner was closed, kept in the app settings
/// (SettingsDto.DedicatedIpUpsellBannerClosed, the flag the banner views set when closed).
/// </summary>
public class DedicatedIpUpsellBannerSetting : IDedicatedIpUpsellBannerSetting
{
    private readonly IAppSettingsManager _appSettingsManager;

    public DedicatedIpUpsellBannerSetting(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<bool> GetBannerClosed() => Task.FromResult(_appSettingsManager.Get().DedicatedIpUpsellBannerClosed);

    public Task SetBannerClosed(bool closed)
    {
        _appSettingsManager.Save(x => x.DedicatedIpUpsellBannerClosed = closed);
        return Task.CompletedTask;
    }
}
