/*
 * Subclasses the WPF scroll bar only to key its default style to this type, so a style for it
 * applies.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Melranex.UI.Controls.Controls.Scrolling
{
    public class ScrollBar : System.Windows.Controls.Primitives.ScrollBar
    {
        static ScrollBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBar),
                new FrameworkPropertyMetadata(typeof(ScrollBar)));
        }
    }
}
