/*
 * Returns the update channel from app settings. It reads the settings afresh on each call, so it
 * reflects the latest saved value.
 */
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Services.Settings;

public class UpdateChannelProvider : IUpdateChannelProvider
{
    private readonly IAppSettingsManager _appSettings;

    public UpdateChannelProvider(IAppSettingsManager appSettings)
    {
        _appSettings = appSettings;
    }

    public string Get()
    {
        return _appSettings.Get().UpdateChannel;
    }
}
