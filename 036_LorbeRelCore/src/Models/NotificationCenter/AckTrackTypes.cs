namespace LorbeRel.Core.Models.NotificationCenter;

public enum AckTrackTypes
{
    Delivered,

    Clicked,

    Cleared,

    Disabled,

    Opened,

    // Members the application's callers use
    Ack_click,
    Dismiss,
    Dismissed,
    ExpandedInNC,
    None,
    NotAcked,
    OpenedInLorbeRel
}
