namespace Melranex.UI.Controls.Theming;

/// <summary>
/// Applies a theme to the controls by swapping the theme dictionary merged into the application
/// resources; Day and Light are one theme, Night and Dark the other.
/// </summary>
public static class ThemesController
{
    public static Themes CurrentTheme { get; private set; } = Themes.Day;

    public static void SetTheme(Themes theme)
    {
        ThemeDictionaries.Swap(theme.ToString());
        CurrentTheme = theme;
    }

    public static void SetTheme(Theme theme) => SetTheme(theme == Theme.Dark ? Themes.Night : Themes.Day);
}
