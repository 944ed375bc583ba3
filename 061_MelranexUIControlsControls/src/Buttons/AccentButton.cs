/*
 * A StandardButton subclass, tagged with InfoBarControl and ActionBarControl, that only points its
 * default style key at its own type.
 */
using System.Windows;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Bars;

namespace Melranex.UI.Controls.Controls.Buttons;

[InfoBarControl]
[ActionBarControl]
public class AccentButton : StandardButton
{
    static AccentButton() => DefaultStyleKeyProperty.OverrideMetadata(typeof(AccentButton), new FrameworkPropertyMetadata(typeof(AccentButton)));
}
