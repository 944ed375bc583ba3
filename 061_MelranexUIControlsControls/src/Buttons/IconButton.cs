/*
 * StandardButton with its own default style. It adds three dependency properties for the template
 * to render: an icon type (default Custom), an icon foreground brush (default transparent) and a
 * State value (default Info). It has no behavior of its own beyond StandardButton's.
 */
using Melranex.UI.Controls.Controls.Icons;
using System.Windows;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Buttons
{
  public class IconButton : StandardButton
  {
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(nameof (IconType), typeof (IconTypes), typeof (IconButton), new PropertyMetadata(IconTypes.Custom));
    public static readonly DependencyProperty IconForegroundColorProperty = DependencyProperty.Register(nameof (IconForegroundColor), typeof (Brush), typeof (IconButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty StateProperty = DependencyProperty.Register(nameof (State), typeof (State), typeof (IconButton), new PropertyMetadata(Controls.State.Info));

    /// <summary>
    /// Without this override the button would keep StandardButton's style key and never pick up its
    /// own template.
    /// </summary>
    static IconButton() => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (IconButton), new FrameworkPropertyMetadata(typeof (IconButton)));

    public State State
    {
      get => (State) this.GetValue(IconButton.StateProperty);
      set => this.SetValue(IconButton.StateProperty, value);
    }

    public IconTypes IconType
    {
      get => (IconTypes) this.GetValue(IconButton.IconTypeProperty);
      set => this.SetValue(IconButton.IconTypeProperty, value);
    }

    public Brush IconForegroundColor
    {
      get => (Brush) this.GetValue(IconButton.IconForegroundColorProperty);
      set => this.SetValue(IconButton.IconForegroundColorProperty, value);
    }
  }
}
