/*
 * A MenuItem subclass whose only change is a default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.ContextMenu;

public class MenuItem : System.Windows.Controls.MenuItem
{
    static MenuItem() => DefaultStyleKeyProperty.OverrideMetadata(typeof(MenuItem), new FrameworkPropertyMetadata(typeof(MenuItem)));
}
