namespace Melranex.UI.Controls.Theming;

/// <summary>
/// Colour theme of the controls.
/// </summary>
public enum Theme
{
    Light,
    Dark,
}
