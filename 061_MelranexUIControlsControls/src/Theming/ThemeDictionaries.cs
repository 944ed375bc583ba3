using System;
using System.Linq;
using System.Windows;

namespace Melranex.UI.Controls.Theming;

/// <summary>
/// Keeps one theme dictionary of this library merged into the application resources: the one
/// named last replaces any other from the Themes folder. Without an application nothing is done.
/// </summary>
internal static class ThemeDictionaries
{
    private const string ThemesFolder = "pack://application:,,,/Melranex.UI.Controls;component/Themes/";

    public static void Swap(string name)
    {
        var dictionaries = Application.Current?.Resources.MergedDictionaries;
        if (dictionaries == null)
        {
            return;
        }

        var group = name.StartsWith("Aurora", StringComparison.Ordinal) ? "Aurora" : string.Empty;
        foreach (var old in dictionaries.Where(d => IsThemeOf(d, group)).ToList())
        {
            dictionaries.Remove(old);
        }

        dictionaries.Add(new ResourceDictionary { Source = new Uri(ThemesFolder + name + ".xaml", UriKind.Absolute) });
    }

    private static bool IsThemeOf(ResourceDictionary dictionary, string group)
    {
        var source = dictionary.Source?.OriginalString;
        if (source == null || !source.StartsWith(ThemesFolder, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        var isAurora = source.Substring(ThemesFolder.Length).StartsWith("Aurora", StringComparison.Ordinal);
        return isAurora == (group.Length > 0);
    }
}
