/*
 * A ResourceDictionary that loads its entries, on construction, from the FlagIcons.xaml pack URI
 * inside this library's assembly.
 */
using System;
using System.Windows;

namespace Melranex.UI.Controls.Controls.Icons.Providers;

public class FlagIconProvider : ResourceDictionary
{
    internal const string IconDictionaryPath = "pack://application:,,,/Melranex.UI.Controls;component/Styles/Icons/FlagIcons.xaml";

    public FlagIconProvider() => Source = new Uri(IconDictionaryPath, UriKind.Absolute);
}
