/*
 * Turns notification UI analytics events into calls on the analytics service, gated by the
 * app-events toggle. The constructor hands the toggle check to the base class as its predicate.
 * Handle validates the item name, then picks the analytics call by item type and runs it through
 * the base gate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class AnalyticsNotificationEventHandler<TNotification> : BaseAnalyticsHandler,
    IEventHandler<TNotification>
    where TNotification : INotificationAnalyticsEvent
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public AnalyticsNotificationEventHandler(
        IBridaLiaAnalytics bridaLiaAnalytics
        , IFendatoEventToggleConfig fendatoEventToggleConfig)
        : base( async c => await fendatoEventToggleConfig.AppEventsEnabled(c) )
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }
    
    public async Task Handle(TNotification notification, CancellationToken cancellationToken)
    {
        // Validation runs before the toggle is consulted, so a blank or whitespace-only ItemName
        // throws even when app events are disabled; the message appends the notification's string
        // form.
        if (string.IsNullOrWhiteSpace(notification.ItemName))
        {
            throw new ArgumentException($"Analytics event ItemName cannot be null or empty. {notification}");
        }

        // Item types other than these three cases fall through with no call and no error.
        switch (notification.AnalyticsItemType)
        {
            case UIAnalyticItemType.NotificationClosed:
                await this.Handle(() =>
                {
                    _bridaLiaAnalytics.NotificationClosed(notification.PopupType, notification.ItemName);
                }, cancellationToken );
                break;
            case UIAnalyticItemType.NotificationOpened:
                await this.Handle(() =>
                {
                    _bridaLiaAnalytics.NotificationOpened(notification.PopupType, notification.ItemName);
                }, cancellationToken );
                break;
            case UIAnalyticItemType.NotificationDisplayed:
                await this.Handle(() =>
                {
                    _bridaLiaAnalytics.NotificationShowed(notification.PopupType, notification.ItemName);
                }, cancellationToken );
                break;
        }
    }
}
