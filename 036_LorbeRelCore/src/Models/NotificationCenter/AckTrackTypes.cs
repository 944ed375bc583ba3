namespace LorbeRel.Core.Models.NotificationCenter;

public enum AckTrackTypes
{
    Delivered,

    Clicked,

    Cleared,

    Disabled,

    Opened,

    None
}
