/*
 * StandardButton with its own default style key and no new members; it restates both markers.
 */
using Melranex.UI.Controls.Controls.Bars;
using System.Windows;

namespace Melranex.UI.Controls.Controls.Buttons
{
  [InfoBarControl]
  [ActionBarControl]
  public class TextButton : StandardButton
  {
    static TextButton() => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (TextButton), new FrameworkPropertyMetadata(typeof (TextButton)));
  }
}
