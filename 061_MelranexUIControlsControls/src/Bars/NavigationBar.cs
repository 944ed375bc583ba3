/*
 * A templated bar that finds the back button part in its template and, on click, raises the
 * bubbling NavigationClick routed event carrying the current Target, so an ancestor element can
 * handle the navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Melranex.UI.Controls.Controls.Navigation;

namespace Melranex.UI.Controls.Controls.Bars;

/// <summary>
/// A bar inside breadcrumb content whose back button asks to navigate to Target.
/// </summary>
[TemplatePart(Name = BackButtonName, Type = typeof(ButtonBase))]
public class NavigationBar : ControlBar
{
    private const string BackButtonName = "PART_BackButton";

    public static readonly DependencyProperty TargetProperty =
        DependencyProperty.Register(nameof(Target), typeof(IBreadcrumb), typeof(NavigationBar), new PropertyMetadata(null));

    public static readonly RoutedEvent NavigationClickEvent =
        EventManager.RegisterRoutedEvent(nameof(NavigationClick), RoutingStrategy.Bubble, typeof(NavigationEventHandler), typeof(NavigationBar));

    private ButtonBase _backButton;

    /// <summary>
    /// Points the default style key at this type, so the theme's style for NavigationBar, not
    /// ControlBar's, supplies the template.
    /// </summary>
    static NavigationBar() => DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationBar), new FrameworkPropertyMetadata(typeof(NavigationBar)));

    public IBreadcrumb Target
    {
        get => (IBreadcrumb)GetValue(TargetProperty);
        set => SetValue(TargetProperty, value);
    }

    public event NavigationEventHandler NavigationClick
    {
        add => AddHandler(NavigationClickEvent, value);
        remove => RemoveHandler(NavigationClickEvent, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The template can be applied more than once; unhooking the previous button keeps a
        // replaced button from still raising the event.
        if (_backButton != null)
        {
            _backButton.Click -= OnBackClick;
        }

        // A template without the part just leaves no click handler.
        _backButton = GetTemplateChild(BackButtonName) as ButtonBase;
        if (_backButton != null)
        {
            _backButton.Click += OnBackClick;
        }
    }

    /// <summary>
    /// Target is read at click time, so it is null if never set.
    /// </summary>
    private void OnBackClick(object sender, RoutedEventArgs e) => RaiseEvent(new NavigationEventArgs(NavigationClickEvent, Target));
}
