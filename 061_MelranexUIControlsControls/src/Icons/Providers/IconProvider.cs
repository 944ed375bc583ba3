/*
 * A ResourceDictionary that loads its entries, on construction, from the Icons.xaml pack URI
 * inside this library's assembly.
 */
using System;
using System.Windows;

namespace Melranex.UI.Controls.Controls.Icons.Providers;

public class IconProvider : ResourceDictionary
{
    internal const string IconDictionaryPath = "pack://application:,,,/Melranex.UI.Controls;component/Styles/Icons/Icons.xaml";

    public IconProvider() => Source = new Uri(IconDictionaryPath, UriKind.Absolute);
}
