/*
 * Control whose templated IconButton part opens the context menu on a left click, which WPF does
 * not do by default. OnApplyTemplate finds that part and hooks three handlers to it. A click
 * raises a ContextMenuOpening event by hand. If no listener marks that event handled, the click
 * sets custom placement on the menu and opens it. The item collection is created per instance;
 * ActionBar replaces it with its own list.
 */
using Melranex.UI.Controls.Controls.ContextMenu;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Buttons
{
  [ContentProperty("ContextMenuItems")]
  public class ContextMenuButton : Control
  {
    private const string IconButtonName = "IconButton";
    public static readonly DependencyProperty ContextMenuSizeProperty = DependencyProperty.Register(nameof (ContextMenuSize), typeof (ContextMenuSize), typeof (ContextMenuButton), new PropertyMetadata(ContextMenuSize.Small));
    public static readonly DependencyProperty ContextMenuItemsProperty = DependencyProperty.Register(nameof (ContextMenuItems), typeof (ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>), typeof (ContextMenuButton), new PropertyMetadata());
    public static readonly DependencyProperty ContextMenuBackgroundProperty = DependencyProperty.Register(nameof (ContextMenuBackground), typeof (Brush), typeof (ContextMenuButton), new PropertyMetadata((object) null));
    /// <summary>
    /// ButtonSize reuses the ContextMenuSize enum and defaults to Large, while the menu itself
    /// defaults to Small.
    /// </summary>
    public static readonly DependencyProperty ButtonSizeProperty = DependencyProperty.Register(nameof (ButtonSize), typeof (ContextMenuSize), typeof (ContextMenuButton), new PropertyMetadata(ContextMenuSize.Large));
    public static readonly DependencyProperty ButtonIconTypeProperty = DependencyProperty.Register(nameof (ButtonIconType), typeof (IconTypes), typeof (ContextMenuButton), new PropertyMetadata(IconTypes.Custom));
    public static readonly DependencyProperty ButtonIconBrushProperty = DependencyProperty.Register(nameof (ButtonIconBrush), typeof (Brush), typeof (ContextMenuButton), new PropertyMetadata((object) null));

    public Brush ButtonIconBrush
    {
      get => (Brush) this.GetValue(ContextMenuButton.ButtonIconBrushProperty);
      set => this.SetValue(ContextMenuButton.ButtonIconBrushProperty, value);
    }

    public IconTypes ButtonIconType
    {
      get => (IconTypes) this.GetValue(ContextMenuButton.ButtonIconTypeProperty);
      set => this.SetValue(ContextMenuButton.ButtonIconTypeProperty, value);
    }

    public ContextMenuSize ButtonSize
    {
      get => (ContextMenuSize) this.GetValue(ContextMenuButton.ButtonSizeProperty);
      set => this.SetValue(ContextMenuButton.ButtonSizeProperty, value);
    }

    public Brush ContextMenuBackground
    {
      get => (Brush) this.GetValue(ContextMenuButton.ContextMenuBackgroundProperty);
      set => this.SetValue(ContextMenuButton.ContextMenuBackgroundProperty, value);
    }

    public ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem> ContextMenuItems
    {
      get => (ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>) this.GetValue(ContextMenuButton.ContextMenuItemsProperty);
      set => this.SetValue(ContextMenuButton.ContextMenuItemsProperty, value);
    }

    public ContextMenuSize ContextMenuSize
    {
      get => (ContextMenuSize) this.GetValue(ContextMenuButton.ContextMenuSizeProperty);
      set => this.SetValue(ContextMenuButton.ContextMenuSizeProperty, value);
    }

    static ContextMenuButton()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (ContextMenuButton), new FrameworkPropertyMetadata(typeof (ContextMenuButton)));
    }

    /// <summary>
    /// Each button starts with its own empty list, because the registered metadata has no default
    /// value.
    /// </summary>
    public ContextMenuButton() => this.ContextMenuItems = new ObservableCollection<Melranex.UI.Controls.Controls.ContextMenu.MenuItem>();

    public override void OnApplyTemplate()
    {
      if (this.Template.FindName(ContextMenuButton.IconButtonName, this) is IconButton iconButton)
      {
        // This handler sees both WPF's own right-click opening and the event that
        // TryRaiseOpeningEvent raises on the same button.
        iconButton.ContextMenuOpening += new ContextMenuEventHandler(PanelPlacementCalculator.OnContextMenuOpening);
        iconButton.Click += (sender, args) =>
        {
          // With no menu the click goes on as a normal unhandled click. If an opening listener
          // handled the event, the menu stays closed.
          if (iconButton.ContextMenu == null || !this.TryRaiseOpeningEvent(iconButton))
            return;
          iconButton.ContextMenu.IsOpen = true;
          // Marking the click handled stops it from bubbling to parent elements once the menu is
          // open.
          args.Handled = true;
        };
        iconButton.MouseUp += (sender, args) =>
        {
          // Left-button releases pass through untouched. Releases of other buttons are marked
          // handled only when a menu exists, so parents do not receive them.
          if (args.ChangedButton == MouseButton.Left || iconButton.ContextMenu == null)
            return;
          args.Handled = true;
        };
      }
      base.OnApplyTemplate();
    }

    private bool TryRaiseOpeningEvent(IconButton iconButton)
    {
      // ContextMenuEventArgs has no public constructor, so a non-public one is called by
      // reflection with the button as source and a flag of true. CreateInstance throws if no
      // constructor matches these arguments.
      RoutedEventArgs routedEventArgs = (RoutedEventArgs) Activator.CreateInstance(typeof (ContextMenuEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[2]{ iconButton, true }, null);
      // RaiseEvent requires RoutedEvent to be set, so it must be assigned before the call.
      routedEventArgs.RoutedEvent = FrameworkElement.ContextMenuOpeningEvent;
      iconButton.RaiseEvent(routedEventArgs);
      // A listener that sets Handled cancels the opening, and the menu's placement is left
      // unchanged.
      if (routedEventArgs.Handled)
        return false;
      this.SetContextMenuPlacement(iconButton);
      return true;
    }

    private void SetContextMenuPlacement(IconButton iconButton)
    {
      // Custom placement positions the menu through its CustomPopupPlacementCallback, relative to
      // the target set next.
      iconButton.ContextMenu.Placement = PlacementMode.Custom;
      iconButton.ContextMenu.PlacementTarget = iconButton;
    }
  }
}
