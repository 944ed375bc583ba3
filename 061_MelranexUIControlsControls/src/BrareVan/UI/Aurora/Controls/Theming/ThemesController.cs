namespace BrareVan.UI.Aurora.Controls.Theming;

/// <summary>
/// Switches the Aurora controls' theme dictionary in the application resources.
/// </summary>
public static class ThemesController
{
    public static void SetTheme(Theme theme) =>
        Melranex.UI.Controls.Theming.ThemeDictionaries.Swap("Aurora" + theme);
}
