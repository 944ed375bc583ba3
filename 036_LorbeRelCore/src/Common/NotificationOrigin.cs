namespace LorbeRel.Core.Common;

public enum NotificationOrigin
{
    /// <summary>
    /// App is 0 and so the default value.
    /// </summary>
    App,
    NotificationCenter,
    Push,
    Local,
    InApp,
    Outside
}
