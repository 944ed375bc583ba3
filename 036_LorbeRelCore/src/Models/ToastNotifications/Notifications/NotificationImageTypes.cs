/*
 * Where an image goes in a toast notification: in place of the app logo, as a hero image, or
 * inline.
 */
namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public enum NotificationImageTypes
{
    AppLogoOverride,

    Hero,

    Inline
}
