namespace Melranex.UI.Controls.Controls;

/// <summary>
/// Size class of a control's content; Custom leaves the size to the control's own properties.
/// </summary>
public enum ContentSize
{
    Small,
    Large,
    Custom,
}
