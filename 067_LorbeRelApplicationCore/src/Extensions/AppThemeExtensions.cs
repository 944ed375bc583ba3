/*
 * Converts between the core Themes enum and the UI AppTheme enum in both directions, mapping Day
 * and Night one to one.
 */
using LorbeRel.Core.Enums;
using Melranex.UI.Controls.Theming;
namespace LorbeRel.Application.Core.Extensions;

public static class AppThemeExtensions
{
    public static AppTheme ToAppTheme(this Themes theme)
    {
        return theme switch
        {
            Themes.Day => AppTheme.Day,
            Themes.Night => AppTheme.Night,
            _ => AppTheme.Day
        };
    }

    public static Themes ToTheme(this AppTheme theme)
    {
        return theme switch
        {
            AppTheme.Day => Themes.Day,
            AppTheme.Night => Themes.Night,
            _ => Themes.Day
        };
    }
}
