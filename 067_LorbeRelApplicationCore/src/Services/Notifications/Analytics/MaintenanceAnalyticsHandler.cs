/*
 * Reports the "server_under_maintenance" popup to analytics, using a delegate to
 * MaintenanceEventsEnabled that is given to the base handler. The popup can be shown, accepted
 * (proceed to switch server) or declined. In both the shown and declined paths, the popup type
 * comes from the origin: PreConnectView maps to ConnectionView, and any other origin maps to
 * MapView.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class MaintenanceAnalyticsHandler
    : BaseAnalyticsHandler, 
        IEventHandler<ChangeServerShown>,
        IEventHandler<ChangeServerProceeded>
{
    private readonly IBridaLiaAnalytics _analytics;

    public MaintenanceAnalyticsHandler(
        IBridaLiaAnalytics analytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.MaintenanceEventsEnabled(c))
    {
        _analytics = analytics;
    }

    public async Task Handle(ChangeServerShown notification, CancellationToken cancellationToken) => await base.Handle(
        () =>
        {
            var popupType = notification.Origin == ChangeServerNotificationOrigin.PreConnectView
                ? FendaTo.Core.Enums.PopupType.ConnectionView
                : FendaTo.Core.Enums.PopupType.MapView;
            _analytics.NotificationShowed(popupType, "server_under_maintenance");
        });

    /// <summary>
    /// Passes default rather than the incoming cancellationToken to base.Handle.
    /// </summary>
    public async Task Handle(ChangeServerProceeded notification, CancellationToken cancellationToken) => await base.Handle(
        () =>
        {
            // Accepting reports a click whose label is the text TranslationsHelpers.GetEnglish
            // returns for "SwitchToSelectedServerText". No popup type is sent in this case.
            if (notification.Proceed)
            {
                _analytics.TabOrScreenClicked("server_under_maintenance", TranslationsHelpers.GetEnglish("SwitchToSelectedServerText"));
            }
            else
            {
                // Declining reports the popup as closed, with the popup type derived from the
                // origin in the same way as in the shown handler.
                var popupType = notification.Origin == ChangeServerNotificationOrigin.PreConnectView
                    ? FendaTo.Core.Enums.PopupType.ConnectionView
                    : FendaTo.Core.Enums.PopupType.MapView;
                _analytics.NotificationClosed(popupType, "server_under_maintenance");
            }
        },
        default);
}
