namespace BrareVan.UI.Aurora.Controls.Theming;

/// <summary>
/// Colour theme of the Aurora controls.
/// </summary>
public enum Theme
{
    Light,
    Dark,
}
