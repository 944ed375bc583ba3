using System;
using System.Windows;

namespace Melranex.UI.Controls.Controls.Icons
{
    /// <summary>
    /// Provider of various icons
    /// </summary>
    public class IconProvider : ResourceDictionary
    {
        /// <summary>
        /// The pack URI resolves against the assembly named Melranex.UI.Controls, so renaming that
        /// assembly or moving Icons.xaml breaks loading.
        /// </summary>
        internal const string IconDictionaryPath = "pack://application:,,,/Melranex.UI.Controls;component/Styles/Icons/Icons.xaml";

        /// <summary>
        /// Default constructor of Icon Provider
        /// </summary>
        public IconProvider()
        {
            // Setting Source loads and merges the dictionary; a missing resource throws here, at
            // construction.
            Source = new Uri(IconDictionaryPath, UriKind.Absolute);
        }
    }
}
