/*
 * Describes one notification for a notification-area control. It holds the content to show,
 * optional expiry and grace times, click, close, shown and close-click callbacks, a target area
 * name, and whether the notification can be closed.
 */
using System;
using LorbeRel.Resources;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;

public class ConnectionRatingNotificationAreaMessage : INotificationMessage
{
    public string? Id { get; set; }

    /// <summary>
    /// Starts as null!, so the caller must assign real content before handing the message over.
    /// </summary>
    public object Content { get; set; } = null!;

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public Action? OnClick { get; set; }

    public Action? OnClose { get; set; }

    public Action? OnShown { get; set; }

    public Action? OnCloseClick { get; set; }

    /// <summary>
    /// Defaults to an empty area name, unlike the survey message, which names a common area.
    /// </summary>
    public string AreaName { get; set; }  = string.Empty;

    public bool IsClosable { get; set; } = true;

    /// <summary>
    /// The localized accessible name is resolved once, when the instance is created.
    /// </summary>
    public string CloseButtonAutomationName { get; set; } = TranslationKeys.common_close_alert.GetEnumValue();
}
