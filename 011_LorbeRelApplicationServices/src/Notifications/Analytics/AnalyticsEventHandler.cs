/*
 * Handles analytics events through IEventHandler and turns each one into a single
 * IBridaLiaAnalytics call chosen by the event's AnalyticsItemType. An event whose ItemName is
 * null, empty or whitespace is logged at debug level and dropped before dispatch. The handler
 * keeps no state between events, awaits nothing and always returns a completed task.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <summary>
/// Generic over the event type so one handler class serves any IAnalyticsEvent; only FromReference,
/// ItemName, Value and AnalyticsItemType are read.
/// </summary>
public class AnalyticsEventHandler<TNotification> : IEventHandler<TNotification>
    where TNotification : IAnalyticsEvent
{
    private IBridaLiaAnalytics bridaLiaAnalytics;
    private ILogger<AnalyticsEventHandler<TNotification>> logger;

    public AnalyticsEventHandler(
        IBridaLiaAnalytics bridaLiaAnalytics,
        ILogger<AnalyticsEventHandler<TNotification>> logger)
    {
        this.bridaLiaAnalytics = bridaLiaAnalytics;
        this.logger = logger;
    }

    public Task Handle(TNotification notification, CancellationToken cancellationToken)
    {
        // The guard runs first so no analytics call receives a blank item name, and the whole
        // notification goes into the log for inspection.
        if (string.IsNullOrWhiteSpace(notification.ItemName))
        {
            logger.LogDebug("Analytics event ItemName cannot be null or empty. {notification}", notification);
            return Task.CompletedTask;
        }

        // Every case forwards the same three values unchanged; any other UIAnalyticItemType value
        // falls out of the switch without being sent or logged.
        switch (notification.AnalyticsItemType)
        {
            case UIAnalyticItemType.Button:
                bridaLiaAnalytics.ButtonClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.Switch:
                bridaLiaAnalytics.SwitchClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.Slider:
                bridaLiaAnalytics.SliderClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.Dropdown:
                bridaLiaAnalytics.DropdownClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.TabOrScreen:
                bridaLiaAnalytics.TabOrScreenClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.TextBox:
                bridaLiaAnalytics.TextBoxClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.TabOrScreenShown:
                bridaLiaAnalytics.TabOrScreenShown(notification.FromReference, notification.ItemName, notification.Value);
                break;
            case UIAnalyticItemType.Hyperlink:
                this.bridaLiaAnalytics.HyperlinkClicked(notification.FromReference, notification.ItemName, notification.Value);
                break;
        }

        return Task.CompletedTask;
    }
}
