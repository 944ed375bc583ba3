using System;
using System.Windows;

namespace Melranex.UI.Controls.Controls.Icons
{
    /// <summary>
    /// Provider of stateful icons
    /// </summary>
    public class StatefulIconProvider : ResourceDictionary
    {
        /// <summary>
        /// Like IconProvider, this path depends on the assembly name and the XAML file's location.
        /// </summary>
        internal const string IconDictionaryPath = "pack://application:,,,/Melranex.UI.Controls;component/Styles/Icons/StatefulIcon.xaml";


        /// <summary>
        /// Default constructor of Stateful Icon Provider
        /// </summary>
        public StatefulIconProvider()
        {
            // Merging happens in the constructor, so merely declaring this provider in XAML pulls
            // in the stateful icon styles.
            Source = new Uri(IconDictionaryPath, UriKind.Absolute);
        }
    }
}
