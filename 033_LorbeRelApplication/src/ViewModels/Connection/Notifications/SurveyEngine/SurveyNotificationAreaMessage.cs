/*
 * Describes one survey notification for a notification-area control, with content, timing,
 * callbacks, a target area and close-button settings.
 */
using System;
using LorbeRel.Resources;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class SurveyNotificationAreaMessage : INotificationMessage
{
    public string? Id { get; set; }

    /// <summary>
    /// Starts as null!, so callers must set the content before showing the message.
    /// </summary>
    public object Content { get; set; } = null!;

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public Action? OnClick { get; set; }

    public Action? OnClose { get; set; }

    public Action? OnShown { get; set; }

    public Action? OnCloseClick { get; set; }

    /// <summary>
    /// Defaults to the common area, whereas the connection-rating message defaults to an empty
    /// name.
    /// </summary>
    public string AreaName { get; set; } = "CommonNotificationArea";

    public bool IsClosable { get; set; } = true;

    /// <summary>
    /// The localized close label is resolved when the instance is created.
    /// </summary>
    public string CloseButtonAutomationName { get; set; } = TranslationKeys.common_close_alert.GetEnumValue();
}
