/*
 * Keeps the allow-incoming-connection flag in app settings and pushes it to the service settings
 * manager. Setting it publishes an analytics event, saves the flag, then awaits the service apply.
 * ApplyAllowIncomingConnectionBlockSettingsState re-sends the stored value without changing it.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Settings
{
    public class AllowIncomingConnectionsSettingsManager : IAllowIncomingConnectionsSettingsManager
    {
        private readonly IAppSettingsManager _appSettings;
        private readonly IServiceSettingsManager _serviceSettings;
        private readonly IEventFacade _eventFacade;

        public AllowIncomingConnectionsSettingsManager(IAppSettingsManager appSettings, IServiceSettingsManager serviceSettings, IEventFacade eventFacade)
        {
            _appSettings = appSettings;
            _serviceSettings = serviceSettings;
            _eventFacade = eventFacade;
        }
        public bool GetAllowIncomingConnectionsBlockStatus()
        {
            return _appSettings.Get().AllowIncomingConnection;
        }
        public async Task SetAllowIncomingConnectionsBlock(bool enable)
        {
            // The same event name is published on every call, whatever the value of enable.
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Settings, "remote_access_enabled", "settings_window"));

            // The flag is saved before the service apply, so the stored value changes even if the
            // awaited apply then throws.
            _appSettings.Save(s => s.AllowIncomingConnection = enable);

            await _serviceSettings.ApplyAllowIncomingConnection(enable);
        }

        public async Task ApplyAllowIncomingConnectionBlockSettingsState()
        {
            await _serviceSettings.ApplyAllowIncomingConnection(this._appSettings.Get().AllowIncomingConnection);
        }
    }
}
