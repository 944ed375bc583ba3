namespace LorbeRel.Core.Enums;

/// <summary>
/// Kind of UI element or event an analytics event reports.
/// </summary>
public enum UIAnalyticItemType
{
    /// <summary>
    /// Button clicked
    /// </summary>
    Button,

    /// <summary>
    /// Switch state switched on or off
    /// </summary>
    Switch,

    /// <summary>
    /// Slider value changed
    /// </summary>
    Slider,

    /// <summary>
    /// Text box used/changed
    /// </summary>
    TextBox,

    /// <summary>
    /// Dropdown option chosen
    /// </summary>
    Dropdown,

    /// <summary>
    /// Tab or screen was shown
    /// </summary>
    TabOrScreenShown,

    /// <summary>
    /// Tab or screen was clicked
    /// </summary>
    TabOrScreenClicked,

    /// <summary>
    /// Link was opened
    /// </summary>
    Hyperlink,

    /// <summary>
    /// Notification was shown
    /// </summary>
    NotificationShown,

    /// <summary>
    /// Notification was closed
    /// </summary>
    NotificationClosed,

    /// <summary>
    /// Notification was opened
    /// </summary>
    NotificationOpened
}
