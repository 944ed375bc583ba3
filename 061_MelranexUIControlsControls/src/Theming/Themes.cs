namespace Melranex.UI.Controls.Theming;

/// <summary>
/// Colour theme of the controls as the app's day/night setting names it.
/// </summary>
public enum Themes
{
    Day,
    Night,
}
