using System;

namespace LorbeRel.Core.Interfaces.InAppNotifications.Models;

public interface ICustomInAppNotificationContent
{
    /// <summary>
    /// Raised with the new value when ActionEnabled changes, so the host can enable or disable the
    /// action button.
    /// </summary>
    event EventHandler<bool> ActionEnabledChanged;

    bool ActionEnabled { get; }

    // Gets called when the notification is shown to the user
    void OnShow();

    // Gets called when the custom action button is clicked
    void OnActionClick();

    // When the user clicked X to close the popup
    void OnCloseClick();

    // When the user did not close the popup, but clicked elsewhere, or pressed "Esc"
    void OnIgnore();
}
