/*
 * Button whose brush properties for the pressed, hover, disabled and busy looks are used by its
 * style, and which also adds a corner radius. IsBusy suppresses clicks unless
 * ExecuteClickWhileBusy is set. The Return key clicks on key down and sets IsPressed until key up.
 * Tooltip opening is routed through PanelPlacementCalculator when the template is applied.
 * IconButton, ContextMenuButton's part and TextButton build on this class.
 */
using Melranex.UI.Controls.Controls.Bars;
using Melranex.UI.Controls.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Buttons
{
  /// <summary>
  /// TextButton repeats these markers because ActionBarControl is declared with Inherited = false.
  /// </summary>
  [InfoBarControl]
  [ActionBarControl]
  public class StandardButton : Button
  {
    public static readonly DependencyProperty PressBackgroundColorProperty = DependencyProperty.Register(nameof (PressBackgroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty PressForegroundColorProperty = DependencyProperty.Register(nameof (PressForegroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty HoverBackgroundColorProperty = DependencyProperty.Register(nameof (HoverBackgroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty HoverForegroundColorProperty = DependencyProperty.Register(nameof (HoverForegroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty DisabledBackgroundColorProperty = DependencyProperty.Register(nameof (DisabledBackgroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty DisabledForegroundColorProperty = DependencyProperty.Register(nameof (DisabledForegroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    /// <summary>
    /// With no default given, CornerRadius starts as the zero value of the struct, so all corners
    /// are square.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof (CornerRadius), typeof (CornerRadius), typeof (StandardButton), new PropertyMetadata());
    public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(nameof (IsBusy), typeof (bool), typeof (StandardButton), new PropertyMetadata(false));
    public static readonly DependencyProperty IsBusyForegroundColorProperty = DependencyProperty.Register(nameof (IsBusyForegroundColor), typeof (Brush), typeof (StandardButton), new PropertyMetadata(Brushes.Transparent));
    /// <summary>
    /// Default false: a busy button ignores clicks unless this is turned on.
    /// </summary>
    public static readonly DependencyProperty ExecuteClickWhileBusyProperty = DependencyProperty.Register(nameof (ExecuteClickWhileBusy), typeof (bool), typeof (StandardButton), new PropertyMetadata(false));

    static StandardButton() => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (StandardButton), new FrameworkPropertyMetadata(typeof (StandardButton)));

    public bool ExecuteClickWhileBusy
    {
      get => (bool) this.GetValue(StandardButton.ExecuteClickWhileBusyProperty);
      set => this.SetValue(StandardButton.ExecuteClickWhileBusyProperty, value);
    }

    public Brush PressBackgroundColor
    {
      get => (Brush) this.GetValue(StandardButton.PressBackgroundColorProperty);
      set => this.SetValue(StandardButton.PressBackgroundColorProperty, value);
    }

    public Brush PressForegroundColor
    {
      get => (Brush) this.GetValue(StandardButton.PressForegroundColorProperty);
      set => this.SetValue(StandardButton.PressForegroundColorProperty, value);
    }

    public Brush HoverBackgroundColor
    {
      get => (Brush) this.GetValue(StandardButton.HoverBackgroundColorProperty);
      set => this.SetValue(StandardButton.HoverBackgroundColorProperty, value);
    }

    public Brush HoverForegroundColor
    {
      get => (Brush) this.GetValue(StandardButton.HoverForegroundColorProperty);
      set => this.SetValue(StandardButton.HoverForegroundColorProperty, value);
    }

    public Brush DisabledBackgroundColor
    {
      get => (Brush) this.GetValue(StandardButton.DisabledBackgroundColorProperty);
      set => this.SetValue(StandardButton.DisabledBackgroundColorProperty, value);
    }

    public Brush DisabledForegroundColor
    {
      get => (Brush) this.GetValue(StandardButton.DisabledForegroundColorProperty);
      set => this.SetValue(StandardButton.DisabledForegroundColorProperty, value);
    }

    public Brush IsBusyForegroundColor
    {
      get => (Brush) this.GetValue(StandardButton.IsBusyForegroundColorProperty);
      set => this.SetValue(StandardButton.IsBusyForegroundColorProperty, value);
    }

    public bool IsBusy
    {
      get => (bool) this.GetValue(StandardButton.IsBusyProperty);
      set => this.SetValue(StandardButton.IsBusyProperty, value);
    }

    public CornerRadius CornerRadius
    {
      get => (CornerRadius) this.GetValue(StandardButton.CornerRadiusProperty);
      set => this.SetValue(StandardButton.CornerRadiusProperty, value);
    }

    /// <summary>
    /// Only Return, the same enum value as Enter, is handled. Every other key returns without
    /// calling base.OnKeyDown, so Button's own key handling, such as Space, does not run here.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Key != Key.Return && e.Key != Key.Return)
        return;
      // The click fires on key down, not key up. Holding Return sends repeated key downs, and each
      // one clicks again, subject to the busy check in OnClick.
      this.IsPressed = true;
      this.OnClick();
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      if (e.Key != Key.Return && e.Key != Key.Return)
        return;
      // Key up only clears the pressed look; no second click is raised.
      this.IsPressed = false;
    }

    protected override void OnClick()
    {
      // Example: with IsBusy true and ExecuteClickWhileBusy false this returns, so neither Click
      // nor the bound Command runs. With ExecuteClickWhileBusy true, base.OnClick raises both.
      if (this.IsBusy && !this.ExecuteClickWhileBusy)
        return;
      base.OnClick();
    }

    public override void OnApplyTemplate()
    {
      // The tooltip handler is attached before the base template logic runs.
      this.ToolTipOpening += new ToolTipEventHandler(PanelPlacementCalculator.OnToolTipOpening);
      base.OnApplyTemplate();
    }
  }
}
