/*
 * Shows a row of clickable crumbs for the chain that runs from the active IBreadcrumb up through
 * its ParentCrumb links to the root, above a single ContentControl that must be the direct
 * content. Navigation can start from the host's NavigationRequested event, the title bar's back
 * button, a NavigationBar found inside the content, or a click on a crumb. Each path rebuilds the
 * crumb row, sets the host's ActiveCrumb, raises the bubbling NavigationRequested routed event and
 * refreshes the canvas from attached properties on the content's element. Items are only built
 * once the template has been applied, and a set of already subscribed NavigationBars keeps
 * repeated attach passes from adding handlers twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Melranex.UI.Controls.Controls.Bars;
using Melranex.UI.Controls.Controls.TitleBar;
using Melranex.UI.Controls.Extensions;


namespace Melranex.UI.Controls.Controls.Navigation
{
  /// <summary>
  /// Create screen flow using this control.
  /// </summary>
  public class BreadcrumbControl : ContentControl
  {
    /// <summary>
    /// Event that will be raised when navigation is requested in one of the crumbs. 
    /// </summary>
    public event NavigationEventHandler NavigationRequested
    {
      // Handlers are stored by the routed event system rather than in a delegate field, so they
      // run when RaiseEvent is called with NavigationRequestedEvent.
      add { AddHandler(NavigationRequestedEvent, value); }
      remove { RemoveHandler(NavigationRequestedEvent, value); }
    }

    /// <summary>
    /// Template part names looked up in OnApplyTemplate; the panel and the scroll viewer throw when
    /// missing, while a missing canvas only makes SetValuesFromAttachedProperties return early.
    /// </summary>
    private const string PanelName = @"PART_Panel";
    private const string CanvasName = @"PART_Canvas";
    private const string ContentScrollViewerName = "ContentScrollViewer";

    /// <summary>
    /// Bubble routing means the event is raised on this control first and then travels up through
    /// its ancestors.
    /// </summary>
    private static readonly RoutedEvent NavigationRequestedEvent = EventManager.RegisterRoutedEvent("NavigationRequested", RoutingStrategy.Bubble, typeof(NavigationEventHandler), typeof(BreadcrumbControl));

    static BreadcrumbControl()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbControl), new FrameworkPropertyMetadata(null));
    }

    /// <summary>
    /// Gets or sets the width of the breadcrumb content.
    /// </summary>
    public double ContentWidth
    {
      get { return (double)GetValue(ContentWidthProperty); }
      set { SetValue(ContentWidthProperty, value); }
    }

    /// <summary>
    /// Holds the Description attached value of the current content element, refreshed at the end of
    /// SetValuesFromAttachedProperties.
    /// </summary>
    internal static readonly DependencyProperty ActiveDescriptionProperty = DependencyProperty.Register("ActiveDescription", typeof(string), typeof(BreadcrumbControl), new PropertyMetadata(null));
    public static readonly DependencyProperty LargeCanvasContentSizeProperty = DependencyProperty.Register("LargeCanvasContentSize", typeof(Size), typeof(BreadcrumbControl), new PropertyMetadata(new Size()));
    public static readonly DependencyProperty SmallCanvasContentSizeProperty = DependencyProperty.Register("SmallCanvasContentSize", typeof(Size), typeof(BreadcrumbControl), new PropertyMetadata(new Size()));
    /// <summary>
    /// NaN is the default, so no width is set until a caller assigns one.
    /// </summary>
    public static readonly DependencyProperty ContentWidthProperty = DependencyProperty.Register("ContentWidth", typeof(double), typeof(BreadcrumbControl), new PropertyMetadata(double.NaN));
    /// <summary>
    /// The change callback only acts on non-null values; setting Host to null leaves _host as it
    /// was.
    /// </summary>
    public static readonly DependencyProperty HostProperty = DependencyProperty.Register("Host", typeof(IBreadcrumbHost), typeof(BreadcrumbControl), new PropertyMetadata(null, HostPropertyChangedCallback));
    /// <summary>
    /// A new text is pushed to the title bar at once, but only when a host and an active crumb
    /// already exist.
    /// </summary>
    public static readonly DependencyProperty TitleBarBackButtonTextProperty = DependencyProperty.Register("TitleBarBackButtonText", typeof(string), typeof(BreadcrumbControl), new PropertyMetadata(null, TitleBarBackButtonTextPropertyChangedCallback));
    /// <summary>
    /// Registered under the name CanvasContentInternal and read and written through
    /// GetCanvasContent and SetCanvasContent.
    /// </summary>
    public static readonly DependencyProperty CanvasContentProperty = DependencyProperty.RegisterAttached("CanvasContentInternal", typeof(IList), typeof(BreadcrumbControl), new PropertyMetadata(null));
    public static readonly DependencyProperty CanvasContentSizeProperty = DependencyProperty.RegisterAttached("CanvasContentSize", typeof(ContentSize), typeof(BreadcrumbControl), new PropertyMetadata(ContentSize.Small));
    public static readonly DependencyProperty DescriptionProperty = DependencyProperty.RegisterAttached("Description", typeof(string), typeof(BreadcrumbControl), new PropertyMetadata(null));

    /// <summary>
    /// Bars whose NavigationClick is already subscribed; AttachToNavigationBars runs on every
    /// LayoutUpdated, and this set makes each bar get only one subscription.
    /// </summary>
    private readonly HashSet<NavigationBar> _mappedNavigationBars = new HashSet<NavigationBar>();

    private WrapPanel _breadcrumbPanel;
    private ContentControl _contentControl;
    private Canvas _canvas;
    /// <summary>
    /// PopulateItems does nothing until this is true, because the crumb panel only exists after the
    /// template is applied.
    /// </summary>
    private bool _templateApplied;
    private IBreadcrumbHost _host;
    /// <summary>
    /// Found in the parent window when the template is applied; it may stay null, and every
    /// title-bar helper checks for that.
    /// </summary>
    private TitleBar.TitleBar _titleBar;
    private ScrollViewer _scrollViewer;

    internal string ActiveDescription
    {
      get { return (string)GetValue(ActiveDescriptionProperty); }
      set { SetValue(ActiveDescriptionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the size of canvases with large content (see <see cref="BreadcrumbControl.CanvasContentSizeProperty"/>)
    /// </summary>
    public Size LargeCanvasContentSize
    {
      get { return (Size)GetValue(LargeCanvasContentSizeProperty); }
      set { SetValue(LargeCanvasContentSizeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the size of canvases with small content (see <see cref="BreadcrumbControl.CanvasContentSizeProperty"/>)
    /// </summary>
    public Size SmallCanvasContentSize
    {
      get { return (Size)GetValue(SmallCanvasContentSizeProperty); }
      set { SetValue(SmallCanvasContentSizeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the <see cref="IBreadcrumbHost"/> instance that will be used.
    /// </summary>
    public IBreadcrumbHost Host
    {
      get { return (IBreadcrumbHost)GetValue(HostProperty); }
      set { SetValue(HostProperty, value); }
    }

    /// <summary>
    /// Gets or sets the default value used for the back button in the title bar when flow is navigated back
    /// </summary>
    public string TitleBarBackButtonText
    {
      get { return (string)GetValue(TitleBarBackButtonTextProperty); }
      set { SetValue(TitleBarBackButtonTextProperty, value); }
    }



    /// <summary>
    /// Set this to a collection of items that is to be put in the canvas when the crumb of <paramref name="element"/> 
    /// is activated.
    /// </summary>
    public static void SetCanvasContent(FrameworkElement element, IList value)
    {
      // A null element is ignored.
      element?.SetValue(CanvasContentProperty, value);
    }

    /// <summary>
    /// Gets the collection/s containing the canvas items.
    /// </summary>
    public static IList GetCanvasContent(FrameworkElement element)
    {
      // Creates the list lazily: when none is stored, a new List<UIElement> is stored, so later
      // callers add to that same list; with a null element an empty list is returned that is never
      // stored.
      IList retVal = element?.GetValue(CanvasContentProperty) as IList;
      if (retVal == null)
      {
        retVal = new List<UIElement>();
        element?.SetValue(CanvasContentProperty, retVal);
      }
      return retVal;
    }

    public static void SetCanvasContentSize(FrameworkElement element, ContentSize value)
    {
      element?.SetValue(CanvasContentSizeProperty, value);
    }

    public static ContentSize GetCanvasContentSize(FrameworkElement element)
    {
      // Falls back to Small when the element is null or has no value of this type.
      return element?.GetValue(CanvasContentSizeProperty) as ContentSize? ?? ContentSize.Small;
    }


    /// <summary>
    /// Set description for a crumb.
    /// </summary>
    public static void SetDescription(DependencyObject element, string value)
    {
      element?.SetValue(DescriptionProperty, value);
    }

    /// <summary>
    /// Gets the canvas item descriptions
    /// </summary>
    public static string GetDescription(DependencyObject element)
    {
      return element?.GetValue(DescriptionProperty) as string;
    }

    private static void SetSeparatorItem(UIElementCollection collection)
    {
      // A null collection is ignored.
      collection?.Add(new BreadcrumbSeperator());
    }

    private static void HostPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is BreadcrumbControl control)
      {
        // Only a non-null host is passed on.
        if (e.NewValue is IBreadcrumbHost newHost)
        {
          control.SetHost(newHost);
        }
      }
    }

    private static void TitleBarBackButtonTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is BreadcrumbControl control)
      {
        if (control._host != null && control._host.ActiveCrumb != null)
        {
          control.SetTitleBarTitle(control._host.ActiveCrumb);
        }
      }
    }

    /// <summary>
    /// The handler is subscribed before SetReady is called, so navigation the host requests after
    /// SetReady already reaches CrumbOnNavigationRequested.
    /// </summary>
    private void SetHost(IBreadcrumbHost host)
    {
      _host = host;
      _host.NavigationRequested += CrumbOnNavigationRequested;
      _host.SetReady();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The title bar is searched in the window that holds this control.
      System.Windows.Window parentWindow = System.Windows.Window.GetWindow(this);
      _titleBar = parentWindow.FindChild<TitleBar.TitleBar>(string.Empty);

      // Event wiring for the title bar and the content happens on Loaded, after the visual tree is
      // connected.
      Loaded += OnLoaded;

      _templateApplied = true;
      // Only the panel and the scroll viewer are checked below; the canvas may be null.
      _breadcrumbPanel = Template.FindName(PanelName, this) as WrapPanel;
      _canvas = Template.FindName(CanvasName, this) as Canvas;
      if (_breadcrumbPanel == null)
      {
        throw new ArgumentException("Breadcrumb host panel is missing.");
      }

      _scrollViewer = Template.FindName(ContentScrollViewerName, this) as ScrollViewer;
      if (_scrollViewer == null)
      {
        throw new ArgumentException("Breadcrumbs control scroll viewer is missing.");
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {

      // The content handlers are removed before they are added, so the subscription from
      // OnContentChanged is not doubled; removing a handler that is not attached has no effect.
      RegisterToTitleBarEvents(_titleBar);
      UnregisterFromContentControlEvents(_contentControl);
      RegisterToContentControlEvents(_contentControl);

      // Subscribed here and removed in OnUnloaded, so each load pairs with one unload.
      Unloaded += OnUnloaded;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      UnregisterFromTitleBarEvents(_titleBar);

      // Only bars still found under the content are unsubscribed and dropped from the set.
      foreach (var navigationBar in _contentControl.FindChildren<NavigationBar>())
      {
        if (_mappedNavigationBars.Contains(navigationBar))
        {
          navigationBar.NavigationClick -= NavigationBarOnNavigationClick;
          _mappedNavigationBars.Remove(navigationBar);
        }
      }
      UnregisterFromContentControlEvents(_contentControl);

      Unloaded -= OnUnloaded;

      // Gives the title bar back its window title and hides the back button when this control
      // leaves the tree.
      ResetTitleBarTitle();
    }

    private void SetTitleBarTitle(IBreadcrumb crumb)
    {
      // The back button and the back text are shown only for a crumb that has a parent; a root
      // crumb resets the title.
      if (crumb.ParentCrumb != null && _titleBar != null)
      {
        _titleBar.IsBackButtonVisibleInternal = true;
        _titleBar.Title = TitleBarBackButtonText;
      }
      else
      {
        ResetTitleBarTitle();
      }
    }

    private void ResetTitleBarTitle()
    {
      if (_titleBar != null)
      {
        _titleBar.IsBackButtonVisibleInternal = false;
        // The title bar falls back to the title of its owner window.
        _titleBar.Title = _titleBar.Owner.Title;
      }
    }


    private void RegisterToTitleBarEvents(TitleBar.TitleBar titleBar)
    {
      if (titleBar != null)
      {
        titleBar.BackButtonClicked += TitleBarOnNavigateBack;
      }
    }

    private void UnregisterFromTitleBarEvents(TitleBar.TitleBar titleBar)
    {
      if (titleBar != null)
      {
        titleBar.BackButtonClicked -= TitleBarOnNavigateBack;
      }
    }

    private void TitleBarOnNavigateBack(object sender, RoutedEventArgs e)
    {
      // Goes back one level to the active crumb's parent; at the root nothing happens.
      if (_host.ActiveCrumb.ParentCrumb != null)
      {
        CrumbOnNavigationRequested(sender, _host.ActiveCrumb.ParentCrumb);
      }
    }


    protected override void OnContentChanged(object oldContent, object newContent)
    {
      base.OnContentChanged(oldContent, newContent);

      UnregisterFromContentControlEvents(_contentControl);

      // Content of any other type, null included, throws after the base handler has already run.
      if (newContent is not ContentControl control)
      {
        throw new ArgumentException("Direct BreadcrumbControl content must be of ContentControl type.");
      }

      _contentControl = control;
      // Focusable is set to false on the inner ContentControl.
      _contentControl.Focusable = false;
      RegisterToContentControlEvents(_contentControl);

      // Forces the template so the content's children exist before the Loaded and LayoutUpdated
      // handlers search them.
      _contentControl.ApplyTemplate();
    }

    private void UnregisterFromContentControlEvents(ContentControl contentControl)
    {
      if (contentControl == null)
      {
        return;
      }
      contentControl.Loaded -= ContentControlOnLoaded;
      contentControl.LayoutUpdated -= ContentControlOnLayoutUpdated;
    }
    private void RegisterToContentControlEvents(ContentControl contentControl)
    {
      if (contentControl == null)
      {
        return;
      }
      contentControl.Loaded += ContentControlOnLoaded;
      contentControl.LayoutUpdated += ContentControlOnLayoutUpdated;
    }


    /// <summary>
    /// LayoutUpdated fires often; this keeps bars that appear later subscribed, and the set makes
    /// repeat passes add nothing.
    /// </summary>
    private void ContentControlOnLayoutUpdated(object sender, EventArgs e)
    {
      AttachToNavigationBars();
    }

    private void ContentControlOnLoaded(object sender, RoutedEventArgs e)
    {
      // Checks this control's Content, which holds _contentControl.
      if (Content == null)
      {
        return;
      }

      SetValuesFromAttachedProperties();
      // The crumb comes from the DataContext when the inner content is a FrameworkElement, for
      // example a view bound to a crumb view model; otherwise the content itself is tried as an
      // IBreadcrumb.
      if (_contentControl.Content is FrameworkElement element)
      {
        PopulateItems(element.DataContext as IBreadcrumb);
      }
      else
      {
        PopulateItems(_contentControl.Content as IBreadcrumb);
      }

      AttachToNavigationBars();
    }

    private void AttachToNavigationBars()
    {
      // Layout is forced so that newly created children are in the visual tree before they are
      // searched.
      this.UpdateLayout();
      foreach (var navigationBar in _contentControl.FindChildren<NavigationBar>())
      {
        if (!_mappedNavigationBars.Contains(navigationBar))
        {
          navigationBar.NavigationClick += NavigationBarOnNavigationClick;
          _mappedNavigationBars.Add(navigationBar);
        }
      }
    }

    /// <summary>
    /// Recurses to the root first, so the root is yielded first: for C with parent B whose parent
    /// is A, the order is A, B, C. A null crumb yields a single null.
    /// </summary>
    private IEnumerable<IBreadcrumb> BuildCrumbs(IBreadcrumb breadcrumb)
    {
      if (breadcrumb?.ParentCrumb != null)
      {
        foreach (var parent in BuildCrumbs(breadcrumb.ParentCrumb))
        {
          yield return parent;
        }
      }
      yield return breadcrumb;
    }

    /// <summary>
    /// Every navigation path follows the same order: check the host, rebuild the row and set
    /// ActiveCrumb, raise the routed event, then read the canvas after the handlers have run and
    /// attach to any new bars.
    /// </summary>
    private void CrumbOnNavigationRequested(object sender, IBreadcrumb target)
    {
      GuardHost(_host);
      HandleTargetBreadcrumb(target);
      RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, target));
      SetValuesFromAttachedProperties();
      AttachToNavigationBars();
    }

    private void NavigationBarOnNavigationClick(object sender, NavigationEventArgs args)
    {
      GuardHost(_host);
      HandleTargetBreadcrumb(args.Target);
      RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, args.Target));
      SetValuesFromAttachedProperties();
      AttachToNavigationBars();
    }

    private void HandleTargetBreadcrumb(IBreadcrumb breadcrumb)
    {
      if (breadcrumb != null)
      {
        PopulateItems(breadcrumb);
        // ActiveCrumb is set only after the row has been rebuilt for the same crumb.
        _host.ActiveCrumb = breadcrumb;
        // Each navigation scrolls the content back to its start.
        _scrollViewer?.ScrollToHome();
      }
    }

    private void GuardHost(IBreadcrumbHost host)
    {
      if (host == null)
      {
        throw new ArgumentException(@"IBreadcrumbHost is not set");
      }
    }


    private void PopulateItems(IBreadcrumb crumb)
    {
      if (!_templateApplied)
      {
        return;
      }

      if (crumb == null)
      {
        return;
      }

      // The row is rebuilt from scratch each time instead of being updated.
      _breadcrumbPanel.Children.Clear();

      foreach (var breadcrumb in BuildCrumbs(crumb))
      {
        // A separator goes before every crumb except the first, so A, B, C becomes five children:
        // A, separator, B, separator, C.
        if (_breadcrumbPanel.Children.Count != 0)
        {
          SetSeparatorItem(_breadcrumbPanel.Children);
        }
        SetItem(_breadcrumbPanel.Children, breadcrumb);
      }

      // The title bar follows the crumb that was passed in, which is the last one in the row.
      SetTitleBarTitle(crumb);
      this.UpdateLayout();
    }

    private void SetValuesFromAttachedProperties()
    {
      // Without a canvas part or without content there is nothing to fill.
      if (_canvas == null || _contentControl?.Content == null)
      {
        return;
      }

      var canvasItemCollection = GetCanvasContent(_contentControl.Content as FrameworkElement);
      var canvasContentSize = GetCanvasContentSize(_contentControl.Content as FrameworkElement);
      // The canvas is cleared each time, so items from the previous screen do not remain.
      _canvas.Children.Clear();
      if (canvasItemCollection != null && canvasItemCollection.Count > 0)
      {
        _canvas.Children.AddRange(canvasItemCollection as IList<UIElement>);
        // Only Small and Large are handled; any other value leaves the sizes unchanged.
        switch (canvasContentSize)
        {
          case ContentSize.Small:
            ConsolidateCanvasSize(canvasItemCollection.OfType<FrameworkElement>(), SmallCanvasContentSize);
            break;
          case ContentSize.Large:
            ConsolidateCanvasSize(canvasItemCollection.OfType<FrameworkElement>(), LargeCanvasContentSize);
            break;
        }

        _canvas.Visibility = Visibility.Visible;
      }
      else
      {
        // An empty or missing collection hides the canvas completely.
        _canvas.Visibility = Visibility.Collapsed;
      }

      this.UpdateLayout();
      ActiveDescription = GetDescription(_contentControl.Content as FrameworkElement);
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
      // The canvas and every FrameworkElement item get the same width and height, so items fill
      // the canvas.
      SetSize(_canvas, size);
      foreach (var frameworkElement in items)
      {
        SetSize(frameworkElement, size);
      }
    }

    private void SetSize(FrameworkElement element, Size size)
    {
      if (element == null)
      {
        return;
      }

      element.Width = size.Width;
      element.Height = size.Height;
    }

    private BreadcrumbItem CreateItem(IBreadcrumb breadcrumb)
    {
      var item = new BreadcrumbItem { Title = breadcrumb.Title };
      // The binding to the crumb's Title replaces the value assigned above and keeps the button
      // text in step with the crumb.
      var binding = new Binding(nameof(IBreadcrumb.Title)) { Source = breadcrumb };
      BindingOperations.SetBinding(item, BreadcrumbItem.TitleProperty, binding);
      return item;
    }
 
    private void SetItem(UIElementCollection collection, IBreadcrumb breadcrumb)
    {
      var item = CreateItem(breadcrumb);
      // The lambda captures this crumb and this button, so a click reports exactly the item it was
      // created for.
      item.Click += (sender, args) => OnItemSelected(new BreadcrumbEventArgs(breadcrumb, item));

      // When an item is added, the last child is a separator and the one before it is the previous
      // crumb: with children A and a separator, adding B gives Count 2, index 0 is A, and
      // A.Children gets B.
      if (collection.Count > 1)
      {
        if (collection[collection.Count - 2] is BreadcrumbItem parent)
        {
          parent.Children ??= new List<BreadcrumbItem>();
          parent.Children.Add(item);
        }
      }

      collection.Add(item);
    }

    private void OnItemSelected(BreadcrumbEventArgs e)
    {
      // A click on the last crumb, which is the active one, is ignored.
      if (e.UiBreadcrumb == _breadcrumbPanel.Children[_breadcrumbPanel.Children.Count - 1])
      {
        return;
      }

      GuardHost(_host);
      HandleTargetBreadcrumb(e.Breadcrumb);
      RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, e.Breadcrumb));
      // Same steps as the other navigation handlers, except that bars are attached before the
      // canvas is refreshed.
      AttachToNavigationBars();
      SetValuesFromAttachedProperties();
    }
  }

  /// <summary>
  /// Carries the data crumb together with the button that stands for it.
  /// </summary>
  internal class BreadcrumbEventArgs : EventArgs
  {
    public BreadcrumbEventArgs(IBreadcrumb breadcrumb, UIElement uiBreadcrumb)
    {
      Breadcrumb = breadcrumb;
      UiBreadcrumb = uiBreadcrumb;
    }

    public IBreadcrumb Breadcrumb { get; }
    public UIElement UiBreadcrumb { get; }

  }

  /// <summary>
  /// Button for one crumb; Children holds the item of the crumb that follows it in the row, filled
  /// in by SetItem.
  /// </summary>
  internal class BreadcrumbItem : Button
  {
    static BreadcrumbItem()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbItem), new FrameworkPropertyMetadata(null));
    }

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(BreadcrumbItem), new PropertyMetadata(null));
    public static readonly DependencyProperty ChildrenProperty = DependencyProperty.Register("Children", typeof(List<BreadcrumbItem>), typeof(BreadcrumbItem), new PropertyMetadata(null));

    public string Title
    {
      get { return (string)GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    public List<BreadcrumbItem> Children
    {
      get { return (List<BreadcrumbItem>)GetValue(ChildrenProperty); }
      set { SetValue(ChildrenProperty, value); }
    }

  }

  /// <summary>
  /// Separator placed between crumbs, with no members of its own beyond its default style key.
  /// </summary>
  internal class BreadcrumbSeperator : ContentControl
  {
    static BreadcrumbSeperator()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbSeperator), new FrameworkPropertyMetadata(null));
    }
  }
}
