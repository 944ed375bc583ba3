/*
 * Supplies the update channel name from app settings. When none is stored, it picks one from the
 * weighted random channel and saves it, so later calls keep returning the stored channel.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Updates;

public class PersistedRandomUpdateChannel : IUpdateChannel
{
    private readonly IAppSettingsManager _settings;
    private readonly IUpdateChannelWeighted _randomChannel;
    private readonly ILogger<PersistedRandomUpdateChannel> _logger;

    public PersistedRandomUpdateChannel(IAppSettingsManager settings, IUpdateChannelWeighted randomChannel,
        ILogger<PersistedRandomUpdateChannel> logger)
    {
        _settings = settings;
        _randomChannel = randomChannel;
        _logger = logger;
    }

    public string Name()
    {
        _logger.LogInformation("Channel requested");

        var channel = _settings.Get().UpdateChannel;
        if (channel.IsNullOrEmpty())
        {
            RandomizeFeed();
            // Settings are read again after saving instead of using the picked value, so the
            // returned name is what the settings manager stored.
            channel = _settings.Get().UpdateChannel;
        }

        _logger.LogInformation("Channel to be used: {updateChannel}", channel);
        return channel;
    }

    private void RandomizeFeed()
    {
        _logger.LogInformation("Picking up random feed");
        // The lambda runs inside Save and overwrites UpdateChannel with a fresh weighted pick.
        _settings.Save((SettingsDto s) => { s.UpdateChannel = _randomChannel.Name(); });
    }
}
