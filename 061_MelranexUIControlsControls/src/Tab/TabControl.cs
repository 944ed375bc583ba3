/*
 * Subclasses the WPF tab control, overriding the default style key metadata with a null default
 * value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Tab
{
    public class TabControl : System.Windows.Controls.TabControl
    {
        static TabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControl), new FrameworkPropertyMetadata(default(object)));
        }
    }
}
