namespace Melranex.UI.Controls.Controls;

/// <summary>
/// Visual state of an icon, badge or card; the styles pick colours by it.
/// </summary>
public enum State
{
    None,
    Default,
    Normal,
    Info,
    Primary,
    Active,
    Inactive,
    Interactive,
    Neutral,
    Success,
    Warning,
    Alert,
    Alerted,
    Error,
    Critical,
    Disabled,
    Hidden,
    On,
    Off,
    PartiallyOn,
    Paused,
    Unsupported,
}
