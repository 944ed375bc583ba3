/*
 * Turns a dark-web-breach payload into a toast by rewriting the payload's user notification in
 * place and passing it to the push notification presenter. Process checks the event type again,
 * then AdjustToastNotificationData runs the same helper checks as the in-app processor, and a null
 * result means nothing is shown. The title, body and single button text come from translation
 * keys, and the button deep-links to the breaches view for the escaped email.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Resources;
using Action = LorbeRel.Core.Models.NotificationCenter.Contracts.Action;

namespace LorbeRel.Application.Services.NotificationCenter;

internal class DarkWebMonitorPushNotificationProcessor : INotificationProcessor
{
    private readonly IPushNotificationPresenter _pushNotificationPresenter;
    private readonly IDarkWebMonitorNotificationProcessingHelper _notificationProcessingHelper;

    public DarkWebMonitorPushNotificationProcessor(
        IPushNotificationPresenter pushNotificationPresenter,
        IDarkWebMonitorNotificationProcessingHelper notificationProcessingHelper
    )
    {
        _pushNotificationPresenter = pushNotificationPresenter;
        _notificationProcessingHelper = notificationProcessingHelper;
    }

    public bool CanProcess(NotificationCenterPayload payload)
    {
        return payload.IsOfType(InAppNotificationEventType.DarkWebMonitorBreachFound);
    }

    public async Task Process(NotificationCenterPayload payload)
    {
        // This repeats the type test done in CanProcess, so a call that skips CanProcess still
        // ignores other events. A payload without an event returns early.
        var messageEvent = payload.Message?.Data?.Event;
        if (
            messageEvent == null
            || messageEvent.Type != InAppNotificationEventType.DarkWebMonitorBreachFound
        )
        {
            return;
        }

        var notificationData = await AdjustToastNotificationData(payload);
        if (notificationData != null)
        {
            await _pushNotificationPresenter.ProcessNotification(notificationData);
        }
    }

    private async Task<NotificationCenterPayload?> AdjustToastNotificationData(
        NotificationCenterPayload payload
    )
    {
        if (
            !await _notificationProcessingHelper.IsDarkWebMonitorEnabled()
            || !await _notificationProcessingHelper.IsEmailValid(payload)
        )
        {
            return null;
        }

        // With the helper in this document, a passed email check means the whole chain and the
        // email are non-null.
        var breachedEmail = payload.Message!.Data!.Event!.Attributes!.BreachedEmail;

        // The caller's payload object is mutated, and it is the object that gets returned.
        // UserNotification must already be non-null.
        payload.Message.UserNotification.Title =
            TranslationKeys.DARKWEBMONITOR_TOAST_NOTIFICATION_TITLE.GetValue();
        payload.Message.UserNotification.Body =
            TranslationKeys.DARKWEBMONITOR_TOAST_NOTIFICATION_BODY.GetValue(
                breachedEmail!
            );

        string deepLinkUrl = Consts.DeepLinkProtocol + $"darkwebmonitorbreaches?email={System.Uri.EscapeDataString(breachedEmail!)}";

        // Any actions already on the payload are replaced by exactly one button.
        payload.Message.UserNotification.Actions = new[]
        {
            new Action
            {
                Name = TranslationKeys.DARKWEBMONITOR_TOAST_NOTIFICATION_BUTTON_TEXT.GetValue(),
                Url = deepLinkUrl,
            },
        };
        return payload;
    }
}
