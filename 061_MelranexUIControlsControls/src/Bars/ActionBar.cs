/*
 * Toolbar-style control that holds a per-instance list of context menu items, a cropped flag and
 * an end icon, and hands them to its template. When the template is applied, the item list is
 * given to the part named ContextMenuButton and CanvasContent to the part named TitleBar. The
 * button gets the same collection instance, so items added to or removed from ContextMenuItems
 * later show in its menu. Assigning a new collection later does not reach the button until the
 * template is applied again.
 */
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.ContextMenu;
using Melranex.UI.Controls.Controls.Icons;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;

namespace Melranex.UI.Controls.Controls.Bars
{
  /// <summary>
  /// Child content written inside the element in XAML goes to the Control property.
  /// </summary>
  [ContentProperty("Control")]
  public class ActionBar : ControlBar
  {
    private const string ContextMenuButtonName = "ContextMenuButton";
    private const string TitleBarName = "TitleBar";
    public static readonly DependencyProperty ContextMenuItemsProperty = DependencyProperty.Register(nameof (ContextMenuItems), typeof (ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>), typeof (ActionBar), new PropertyMetadata());
    public static readonly DependencyProperty IsCroppedProperty = DependencyProperty.Register(nameof (IsCropped), typeof (bool), typeof (ActionBar), new PropertyMetadata(false));
    public static readonly DependencyProperty EndIconProperty = DependencyProperty.Register(nameof (EndIcon), typeof (Icon), typeof (ActionBar), new PropertyMetadata((object) null));

    static ActionBar() => FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (ActionBar), new FrameworkPropertyMetadata(typeof (ActionBar)));

    public bool IsCropped
    {
      get => (bool) this.GetValue(ActionBar.IsCroppedProperty);
      set => this.SetValue(ActionBar.IsCroppedProperty, value);
    }

    public ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem> ContextMenuItems
    {
      get => (ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>) this.GetValue(ActionBar.ContextMenuItemsProperty);
      set => this.SetValue(ActionBar.ContextMenuItemsProperty, value);
    }

    /// <summary>
    /// The property's metadata has no default value, so each bar creates its own list here;
    /// otherwise the property would be null.
    /// </summary>
    public ActionBar() => this.ContextMenuItems = new ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>();

    public Icon EndIcon
    {
      get => (Icon) this.GetValue(ActionBar.EndIconProperty);
      set => this.SetValue(ActionBar.EndIconProperty, value);
    }

    public override void OnApplyTemplate()
    {
      // FindName gives null when the template has no such part or it has another type, and the
      // pattern then skips the step.
      if (this.Template.FindName(ActionBar.ContextMenuButtonName, this) is ContextMenuButton contextMenuButton)
        contextMenuButton.ContextMenuItems = this.ContextMenuItems;
      if (this.Template.FindName(ActionBar.TitleBarName, this) is BaseBar baseBar)
      {
        baseBar.CanvasContent = this.CanvasContent;
        // Builds the title bar's template now, after CanvasContent has been copied to it, instead
        // of waiting for a later layout pass.
        baseBar.ApplyTemplate();
      }
      base.OnApplyTemplate();
    }
  }
}
