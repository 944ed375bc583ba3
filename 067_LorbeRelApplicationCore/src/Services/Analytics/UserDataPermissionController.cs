/*
 * Reads and changes whether the user allows anonymous data to be sent. Setting the value saves the
 * app setting first, then turns analytics on or off with matching events. It then passes the
 * choice to the service settings and requests a notification-center resubscription without waiting
 * for it.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Analytics
{
    public class UserDataPermissionController : IUserDataPermissionController
    {
        private readonly IAppSettingsManager _settings;
        private readonly IServiceSettingsManager _serviceSettingsManager;
        private readonly IAppAnalytics _appAnalytics;
        private readonly IEventFacade _eventFacade;

        public UserDataPermissionController(IAppSettingsManager settings,
            IAppAnalytics appAnalytics,
            IEventFacade eventFacade,
            IServiceSettingsManager serviceSettingsManager)
        {
            _settings = settings;
            _appAnalytics = appAnalytics;
            _eventFacade = eventFacade;
            _serviceSettingsManager = serviceSettingsManager;
        }

        public bool GetUserCanSendAnonymousData()
        {
            var settings = _settings.Get();
            return settings.CanSendAnonymousData;
        }

        public async Task SetUserCanSendAnalytics(bool canSend)
        {
            // Saved before any other step, so the stored setting holds the new value even if a
            // later step throws.
            _settings.Save(s => s.CanSendAnonymousData = canSend);
            // When enabling, analytics are switched on before the settings event is published.
            // When disabling, the settings and opt-out events are published before analytics are
            // switched off. In both cases the events go out while analytics are enabled.
            if (canSend)
            {
                await _appAnalytics.EnableAnalytics();
                await _eventFacade.Publish(new AdvancedBaseSettingsChanged("739zmms421", canSend));
            }
            else
            {
                await _eventFacade.Publish(new AdvancedBaseSettingsChanged("739zmms421", canSend));
                await _eventFacade.Publish(new UserOptedOutFromAnalytics("settings_tab"));
                _appAnalytics.DisableAnalytics();
            }

            // The service side is updated only after the analytics state and events above have
            // completed.
            await _serviceSettingsManager.SetCanSendAnonymousData(canSend);
            // Not awaited: the resubscription task is handed to SafeIgnore and the method returns
            // without waiting for it.
            _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
        }
    }
}
