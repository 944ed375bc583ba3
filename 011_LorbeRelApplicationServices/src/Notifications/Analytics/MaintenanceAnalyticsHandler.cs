/*
 * Reports analytics for the change-server popup, both when it is shown and when the user proceeds
 * or closes it. The popup type depends on whether the popup came from a server under maintenance,
 * and the same notification id is sent for both types. A proceed click is reported with the
 * English text of the switch-server button.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Resources.Properties;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class MaintenanceAnalyticsHandler :
    IEventHandler<ChangeServerShown>,
    IEventHandler<ChangeServerProceeded>
{
    private const string ServerUnderMaintenanceNotificationId = "server_under_maintenance";

    private readonly IBridaLiaAnalytics _analytics;

    public MaintenanceAnalyticsHandler(IBridaLiaAnalytics analytics)
    {
        _analytics = analytics;
    }

    public Task Handle(ChangeServerShown notification, CancellationToken cancellationToken)
    {
        // Any origin other than ServerUnderMaintenance counts as a plain server selection change.
        var popupType = notification.Origin == ChangeServerNotificationOrigin.ServerUnderMaintenance
            ? PopupType.ServerMaintenanceChoice
            : PopupType.ServerSelectionChange;

        _analytics.NotificationShowed(popupType, ServerUnderMaintenanceNotificationId);
        return Task.CompletedTask;
    }

    public Task Handle(ChangeServerProceeded notification, CancellationToken cancellationToken)
    {
        // Proceeding is logged as a click with no popup type. Declining is logged as a close, with
        // the type worked out again from the origin.
        if (notification.Proceed)
        {
            _analytics.TabOrScreenClicked(
                ServerUnderMaintenanceNotificationId,
                GetEnglish(nameof(Translations.SwitchToSelectedServerText)));
        }
        else
        {
            var popupType = notification.Origin == ChangeServerNotificationOrigin.ServerUnderMaintenance
                ? PopupType.ServerMaintenanceChoice
                : PopupType.ServerSelectionChange;

            _analytics.NotificationClosed(
                popupType,
                ServerUnderMaintenanceNotificationId);
        }

        return Task.CompletedTask;
    }

    private static string GetEnglish(string key)
    {
        // The text is read with the en-US culture, so the reported label is the same whatever UI
        // language is active.
        return Translations.ResourceManager.GetString(key, CultureInfo.CreateSpecificCulture("en-US"));
    }
}
