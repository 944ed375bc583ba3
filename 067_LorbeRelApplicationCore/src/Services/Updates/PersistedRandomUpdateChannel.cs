/*
 * Supplies the update channel name, picking it at random once and keeping it in app settings. Name
 * reads the saved channel. When that value is null or empty, it asks the weighted channel for a
 * name and saves it, then returns the saved value. Later calls and later sessions therefore reuse
 * the same pick.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class PersistedRandomUpdateChannel : IUpdateChannel
    {
        private readonly IAppSettingsManager _settings;
        private readonly IUpdateChannelWeighted _randomChannel;
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public PersistedRandomUpdateChannel(IAppSettingsManager settings, IUpdateChannelWeighted randomChannel)
        {
            _settings = settings;
            _randomChannel = randomChannel;
        }

        public string Name()
        {
            _logger.Info("Channel requested");

            if (StringExtensions.IsNullOrEmpty(_settings.Get().UpdateChannel))
            {
                RandomizeFeed();
            }

            _logger.Info($"Channel to be used: {_settings.Get().UpdateChannel}");
            // The value is read back from settings after the save rather than kept in a local
            // variable.
            return _settings.Get().UpdateChannel;
        }

        private void RandomizeFeed()
        {
            _logger.Info("Picking up random feed");

            _settings.Save(s => s.UpdateChannel = _randomChannel.Name());
        }
    }
}
