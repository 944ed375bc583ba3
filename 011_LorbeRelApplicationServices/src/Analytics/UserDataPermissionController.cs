/*
 * Stores the user's consent to send anonymous data and applies it. The local setting is saved
 * first, then analytics is enabled or disabled, then the service-side setting is updated and a
 * notification-center resubscription is announced.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.Analytics;

public class UserDataPermissionController : IUserDataPermissionController
{
    private readonly IAppSettingsManager _settings;
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private readonly IAppAnalytics _appAnalytics;
    private readonly IEventFacade _eventFacade;

    public UserDataPermissionController(IAppSettingsManager settings, IAppAnalytics appAnalytics, IEventFacade eventFacade,
        IServiceSettingsManager serviceSettingsManager)
    {
        _settings = settings;
        _appAnalytics = appAnalytics;
        _eventFacade = eventFacade;
        _serviceSettingsManager = serviceSettingsManager;
    }

    public bool GetUserCanSendAnonymousData()
    {
        return _settings.Get().CanSendAnonymousData;
    }

    /// <summary>
    /// The local setting is written before any awaited call, so GetUserCanSendAnonymousData already
    /// reports the new value while the rest of this method runs.
    /// </summary>
    public async Task SetUserCanSendAnalytics(bool canSend)
    {
        _settings.Save(set => set.CanSendAnonymousData = canSend);

        if (canSend)
        {
            await _appAnalytics.EnableAnalytics();
        }
        else
        {
            // On opt-out the "opt_out" event is awaited before DisableAnalytics is called.
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.EventV2, "opt_out", "settings_tab"));
            _appAnalytics.DisableAnalytics();
        }

        await _serviceSettingsManager.SetCanSendAnonymousData(canSend);
        // This publish is not awaited; SafeIgnore lets the method return without waiting on it.
        _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
    }
}
