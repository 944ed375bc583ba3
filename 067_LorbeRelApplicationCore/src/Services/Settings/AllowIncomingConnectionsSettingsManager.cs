/*
 * Keeps the allow-incoming-connections flag in the app settings and applies it through the service
 * settings manager, publishing an event when the setting is shown or clicked.
 * SetAllowIncomingConnectionsBlock saves before it applies, and
 * ApplyAllowIncomingConnectionBlockSettingsState reapplies whatever was last saved, so the saved
 * value is the source for both paths.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings.AdvancedSettings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class AllowIncomingConnectionsSettingsManager
    {
        private readonly IAppSettingsManager _appSettings;
        private readonly IServiceSettingsManager _serviceSettings;
        private readonly IEventFacade _eventFacade;

        public AllowIncomingConnectionsSettingsManager(IAppSettingsManager appSettings, IServiceSettingsManager serviceSettings,
            IEventFacade eventFacade)
        {
            _appSettings = appSettings;
            _serviceSettings = serviceSettings;
            _eventFacade = eventFacade;
        }

        public void OnAllowIncomingConnectionsShown()
        {
            _eventFacade.Publish(new AllowIncomingConnectionsShown());
        }

        public bool GetAllowIncomingConnectionsBlockStatus()
        {
            return _appSettings.Get().AllowIncomingConnection;
        }

        public async Task SetAllowIncomingConnectionsBlock(bool enable)
        {
            // The returned task is not awaited, so saving and applying the flag do not wait for
            // the clicked event to be published.
            _eventFacade.Publish(new AllowIncomingConnectionsClicked()).SafeIgnore();

            _appSettings.Save(s => s.AllowIncomingConnection = enable);
            await _serviceSettings.ApplyAllowIncomingConnection(enable);
        }

        public async Task ApplyAllowIncomingConnectionBlockSettingsState()
        {
            await _serviceSettings.ApplyAllowIncomingConnection(_appSettings.Get().AllowIncomingConnection);
        }
    }
}
