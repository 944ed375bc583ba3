/*
 * Acknowledgement kinds tracked for notification center messages, such as delivered, clicked,
 * cleared or opened, with None among them.
 */
namespace LorbeRel.Core.Models.NotificationCenter;

public enum AckTrackTypes
{
    Delivered,

    Clicked,

    Cleared,

    Disabled,

    Opened,

    None,
    // Members the application's callers use
    Ack_click,
    Dismiss,
    Dismissed,
    ExpandedInNC,
    NotAcked,
    OpenedInLorbeRel,
}
