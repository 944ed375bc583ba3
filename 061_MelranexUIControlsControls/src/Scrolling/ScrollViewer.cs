/*
 * Subclasses the WPF scroll viewer only to key its default style to this type, so a style for it
 * applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Scrolling
{
    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
        static ScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewer),
                new FrameworkPropertyMetadata(typeof(ScrollViewer)));
        }
    }
}
