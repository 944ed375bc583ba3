namespace LorbeRel.Application.Core.Services.Settings
{
    using System.Threading.Tasks;

    using LorbeRel.Core.Interfaces;
    using LorbeRel.Core.Interfaces.Settings;
    using LorbeRel.Core.Models.Notifications.Settings;
    using LorbeRel.Core.Models.Settings;

    public class LocalNetworkBlockSettingsManager
    {
        private readonly IAppSettingsManager _appSettings;
        private readonly IServiceSettingsManager _serviceSettings;
        private readonly IEventFacade _eventFacade;

        public LocalNetworkBlockSettingsManager(IAppSettingsManager appSettings, IServiceSettingsManager serviceSettings, IEventFacade eventFacade)
        {
            _appSettings = appSettings;
            _serviceSettings = serviceSettings;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// Gets the LAN discovery status.
        /// </summary>
        /// <returns>Status of the local network block.</returns>
        public bool GetLocalNetworkBlockStatus()
        {
            return _appSettings.Get().LocalNetworkBlock;
        }

        /// <summary>
        /// Sets the given Local network block setting to the service and to the settings. Sets the status immediately.
        /// </summary>
        /// <param name="enable">True - block, false - allow.</param>
        /// <returns>The settings Status.</returns>
        public async Task SetLocalNetworkBlock(bool enable)
        {
            // The service is updated before the saved setting, so if the service call throws,
            // nothing is saved and no change event is published.
            await _serviceSettings.SetLocalNetworkBlock(enable);

            _appSettings.Save(s => s.LocalNetworkBlock = enable);

            // Listeners are told only after both the service and the stored setting hold the new
            // value.
            await _eventFacade.Publish(new AdvancedBaseSettingsChanged("813ezfp328", enable));
        }

        /// <summary>
        /// Applies saved and enabled settings.
        /// </summary>
        /// <returns>Status.</returns>
        public async Task ApplyStoredSettings()
        {
            // Pushes the saved value to the service, for example after the service restarts,
            // without saving again or publishing an event.
            await _serviceSettings.SetLocalNetworkBlock(GetLocalNetworkBlockStatus());
        }
    }
}
