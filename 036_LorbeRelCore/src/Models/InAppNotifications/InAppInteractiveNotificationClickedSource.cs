/*
 * Records where an interactive in-app notification was clicked from.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum InAppInteractiveNotificationClickedSource
{
    Preview,
    List,
    Details,
    PushNotification,

    // Members the application's callers use
    Cta,
    FromBigNotification,
    FromList,
    FromPush,
    FromSmallNotification,
    Header,
    HeaderActionButton,
    Large,
    NotificationAction,
    NotificationCenter,
    NotificationList,
    PopUp,
    Popup = PopUp,
    /// <summary>
    /// Here 16 is the value PreviewCall would get anyway, one past PopUp's 15, so the Popup alias
    /// does not shift any later value; Push is 17.
    /// </summary>
    PreviewCall = 16,
    Push,
    Small,
    Toast,
    ToastNotification
}
