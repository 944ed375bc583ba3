/*
 * Turns a notification-center push payload into a stored in-app notification. ProcessNotification
 * first validates the event, then maps its type to an in-app category, stamps creation time,
 * message id, locale and origin, and builds the displayed content, including parsed dynamic
 * content. Only when every step succeeds is the result handed to the notification service, which
 * stores and announces it. Each check that rejects input logs an error and quietly stops
 * processing, so a bad payload never throws from here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.InAppNotifications;
using BodyText = LorbeRel.Core.Models.NotificationCenter.Contracts.BodyText;
using Headline = LorbeRel.Core.Models.NotificationCenter.Contracts.Headline;

namespace LorbeRel.Application.Services.InAppNotifications;

public class InAppNotificationPresenter : IInAppNotificationPresenter
{
    private readonly IUrlValidator _urlValidator;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly ILogger<InAppNotificationPresenter> _log;
    private readonly IInAppNotificationsContentMapper _contentMapper;

    public InAppNotificationPresenter(IUrlValidator urlValidator,
        IInAppNotificationService inAppNotificationService,
        ILogger<InAppNotificationPresenter> log,
        IInAppNotificationsContentMapper contentMapper)
    {
        _urlValidator = urlValidator;
        _inAppNotificationService = inAppNotificationService;
        _log = log;
        _contentMapper = contentMapper;
    }

    public async Task ProcessNotification(NotificationCenterPayload payload)
    {
        Event? ncEvent = payload.Message?.Data?.Event;
        string? messageId = payload.Message?.Data?.Metadata?.MessageId;
        // Rejected payloads stop here with nothing stored.
        if (!ValidateNotification(ncEvent, messageId))
        {
            return;
        }

        var notificationData = new InAppNotificationData();
        // Event types other than the five mapped ones end processing here.
        if (!TryAssignNotificationType(ncEvent!, notificationData))
        {
            return;
        }

        // The service lists notifications newest first by this timestamp.
        notificationData.Created = DateTime.UtcNow;
        notificationData.MessageId = messageId;
        // An empty locale means the service shows the notification for every culture.
        notificationData.UserLocale = ncEvent!.Attributes.UserLocale ?? string.Empty;
        notificationData.Origin = NotificationOrigin.PushSdk;
        notificationData.InAppNotificationType = ncEvent.Type;

        // False when dynamic content fails to parse; the notification is then dropped.
        if (await FillAppNotificationData(ncEvent, notificationData))
        {
            _inAppNotificationService.AddNotification(notificationData);
        }
    }

    private bool ValidateNotification(Event? ncEvent, string? messageId)
    {
        // Order matters: IsContentValid runs first and short-circuits, so later checks see
        // non-null attributes, and only the first failing check is logged.
        return IsContentValid(ncEvent) && IsMessageIdValid(messageId) && IsEventTypeValid(ncEvent) && IsCtaValid(ncEvent);
    }

    private bool IsCtaValid(Event? ncEvent)
    {
        // A CTA URL is required; a missing or whitespace one fails validation.
        if (ncEvent?.Attributes?.CtaExtendedUrl?.IsNullOrWhiteSpace() == false)
        {
            if (ncEvent!.Attributes.CtaExtendedUrl!.StartsWith("lorberel://", StringComparison.Ordinal) ||
                _urlValidator.TryValidateUrl(ncEvent.Attributes.CtaExtendedUrl, out _))
            {
                return true;
            }
        }

        _log.LogError("Bad notification content received. CTA url is invalid.");
        return false;
    }

    private static bool IsEventTypeValid(Event? ncEvent)
    {
        // A null event would pass here, but IsContentValid has already rejected it; NONE is
        // rejected without logging.
        return ncEvent?.Type != InAppNotificationEventType.NONE;
    }

    private bool IsMessageIdValid(string? messageId)
    {
        if (messageId.IsNullOrWhiteSpace())
        {
            _log.LogError("Bad notification content received. Notification message id is null.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// NotNullWhen lets callers treat the event as non-null after a true result.
    /// </summary>
    private bool IsContentValid([NotNullWhen(true)] Event? ncEvent)
    {
        if (ncEvent?.Attributes == null)
        {
            _log.LogError("Bad notification content received. Notification content is null.");
            return false;
        }
        return true;
    }

    private static InAppNotificationActionType GetActionType(string actionUri)
        => actionUri.StartsWith("lorberel://", StringComparison.Ordinal)
            ? InAppNotificationActionType.Deeplink
            : InAppNotificationActionType.OpenUrl;

    private bool TryAssignNotificationType(Event ncEvent, InAppNotificationData notification)
    {
        switch (ncEvent.Type)
        {
            // Promotional and recommendation events go to the main notification center list.
            case InAppNotificationEventType.PROMO:
            case InAppNotificationEventType.PROMO_MODAL:
            case InAppNotificationEventType.RECOMMENDATION:
            {
                notification.Type = InAppNotificationType.NotificationCenterMain;
                break;
            }
            // Onboarding and intent events go to the ExMessenger category.
            case InAppNotificationEventType.ONBOARDING:
            case InAppNotificationEventType.INTENT:
            {
                notification.Type = InAppNotificationType.ExMessenger;
                break;
            }
            default:
                _log.LogError("Bad notification type received. Notification type: {type}", ncEvent.Type);
                return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the AppNotification from event attributes, replacing null strings with empty ones,
    /// with a single action built from the CTA fields; it is attached to the notification only if
    /// dynamic content parses.
    /// </summary>
    private async Task<bool> FillAppNotificationData(Event ncEvent, InAppNotificationData notification)
    {
        Attributes attributes = ncEvent.Attributes;
        var appNotification = new AppNotification
        {
            Icon = ContentParser.ResolveNcImage(attributes.Icon ?? string.Empty),
            Title = attributes.Title ?? string.Empty,
            Body = attributes.Body ?? string.Empty,
            Expiry = attributes.Expiry,
            Label = attributes.AnalyticsLabel,
            MainBodyTextFontSize = attributes.BodyFontSize,
            Dismissible = attributes.Dismissible,
            Actions = new List<InAppNotificationAction>(1)
            {
                new(
                    attributes.CtaName ?? string.Empty,
                    attributes.CtaExtendedName ?? string.Empty,
                    attributes.DisclaimerNote ?? string.Empty,
                    attributes.CtaExtendedUrl ?? string.Empty,
                    GetActionType(attributes.CtaExtendedUrl ?? string.Empty)
                )
            }
        };

        // Unknown content types are ignored; if a type repeats, the last item wins, and an item
        // whose cast fails yields an empty string.
        foreach (BaseContent baseContent in attributes.Content)
        {
            switch (baseContent.Type)
            {
                case ContentV1Type.IMAGE:
                {
                    var image = baseContent as Image;
                    appNotification.Image = ContentParser.ResolveNcImage(image?.Name ?? string.Empty);
                    break;
                }
                case ContentV1Type.BODYTEXT:
                {
                    var bodyText = baseContent as BodyText;
                    appNotification.MainBodyText = bodyText?.Title ?? string.Empty;
                    break;
                }
                case ContentV1Type.HEADLINE:
                {
                    var headline = baseContent as Headline;
                    appNotification.Headline = headline?.Title ?? string.Empty;
                    break;
                }
            }
        }

        (bool result, Content? resultDynamicContent) = await ContentParser.TryParseDynamicContent(attributes, _contentMapper, _log);
        // Returning before assignment leaves AppNotification unset, and the caller does not store
        // it.
        if (!result)
        {
            return false;
        }

        appNotification.DynamicMainBodyContent = resultDynamicContent;
        notification.AppNotification = appNotification;

        return true;
    }
}
