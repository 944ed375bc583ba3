namespace Melranex.UI.Controls.Controls.Dividers;

/// <summary>
/// Space around a divider line.
/// </summary>
public enum DividerSpacing
{
    None,
    Small,
    Medium,
    Large,
}
