/*
 * A CheckBox-based switch that turns state changes and mouse activity into six bubbling routed
 * events. Most of these events depend on whether the switch is, or last settled as, checked. The
 * check, uncheck and indeterminate handlers do nothing until the template's slider Border has been
 * found and initialized. Each handler records LastStableState and CheckDirection before calling
 * the base. Hover and press events read LastStableState, so OnChecked must set it before
 * AttemptEnterCheckedState runs. When the control loads while visible, Loaded replays the current
 * checked or indeterminate state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Melranex.UI.Controls.Controls.Bars;

namespace Melranex.UI.Controls.Controls.Checkbox;

[ActionBarControl]
public class ToggleSwitch : System.Windows.Controls.CheckBox
{
    /// <summary>
    /// Name of the template part looked up in OnApplyTemplate. Until a Border with this name exists
    /// and is initialized, state changes are swallowed.
    /// </summary>
    private const string SliderName = "slider";

    /// <summary>
    /// The Exit events fire on mouse-up and mouse-leave only while IsChecked is true. The Enter
    /// events fire only while LastStableState is true.
    /// </summary>
    internal static readonly RoutedEvent ExitCheckedSliderPressedEvent = EventManager.RegisterRoutedEvent("ExitCheckedSliderPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));
    internal static readonly RoutedEvent ExitCheckedSliderHoverEvent = EventManager.RegisterRoutedEvent("ExitCheckedSliderHover", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));
    internal static readonly RoutedEvent EnterCheckedHoverEvent = EventManager.RegisterRoutedEvent("EnterCheckedHover", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));
    internal static readonly RoutedEvent EnterCheckedPressedEvent = EventManager.RegisterRoutedEvent("EnterCheckedPressed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

    /// <summary>
    /// Raised once from OnLoaded, the first for checked and the second for indeterminate. An
    /// unchecked switch raises neither.
    /// </summary>
    internal static readonly RoutedEvent LoadCheckedStateEvent = EventManager.RegisterRoutedEvent("LoadCheckedState", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));
    internal static readonly RoutedEvent LoadIndeterminateStateEvent = EventManager.RegisterRoutedEvent("LoadIndeterminateState", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

    internal static readonly DependencyProperty SliderBrushProperty = DependencyProperty.Register(nameof(SliderBrush), typeof(Brush), typeof(ToggleSwitch), new PropertyMetadata(null));

    internal static readonly DependencyProperty LoaderBrushProperty = DependencyProperty.Register
        (nameof(LoaderBrush), typeof(Brush), typeof(ToggleSwitch), new PropertyMetadata(null));

    /// <summary>
    /// Records which side the switch came from when it entered indeterminate, set in
    /// OnIndeterminate from LastStableState. Checking or unchecking resets it to Stable.
    /// </summary>
    internal static readonly DependencyProperty CheckDirectionProperty = DependencyProperty.Register
        (nameof(CheckDirection), typeof(CheckDirection), typeof(ToggleSwitch), new PropertyMetadata(CheckDirection.Stable));

    /// <summary>
    /// True after the last OnChecked and false after OnUnchecked. Indeterminate leaves it
    /// unchanged, so it still reflects the last two-state value.
    /// </summary>
    internal static readonly DependencyProperty LastStableStateProperty = DependencyProperty.Register
        (nameof(LastStableState), typeof(bool), typeof(ToggleSwitch), new PropertyMetadata(false));

    public static readonly DependencyProperty OnLabelProperty = DependencyProperty.Register
        (nameof(OnLabel), typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty));

    public static readonly DependencyProperty OffLabelProperty = DependencyProperty.Register
        (nameof(OffLabel), typeof(string), typeof(ToggleSwitch), new PropertyMetadata(string.Empty));

    /// <summary>
    /// Defaults to Hidden, so the On and Off labels stay invisible yet still reserve layout space
    /// unless this is changed.
    /// </summary>
    public static readonly DependencyProperty CheckboxLabelVisibilityProperty = DependencyProperty.Register
        (nameof(CheckboxLabelVisibility), typeof(Visibility), typeof(ToggleSwitch), new PropertyMetadata(Visibility.Hidden));

    /// <summary>
    /// Null until a template supplies a Border named slider.
    /// </summary>
    private Border? _slider;

    static ToggleSwitch() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ToggleSwitch), new FrameworkPropertyMetadata((object?)null));

    public ToggleSwitch() => Loaded += OnLoaded;

    internal event RoutedEventHandler ExitCheckedSliderPressed { add => AddHandler(ExitCheckedSliderPressedEvent, value); remove => RemoveHandler(ExitCheckedSliderPressedEvent, value); }

    internal event RoutedEventHandler ExitCheckedSliderHover { add => AddHandler(ExitCheckedSliderHoverEvent, value); remove => RemoveHandler(ExitCheckedSliderHoverEvent, value); }

    internal event RoutedEventHandler EnterCheckedHover { add => AddHandler(EnterCheckedHoverEvent, value); remove => RemoveHandler(EnterCheckedHoverEvent, value); }

    internal event RoutedEventHandler EnterCheckedPressed { add => AddHandler(EnterCheckedPressedEvent, value); remove => RemoveHandler(EnterCheckedPressedEvent, value); }

    internal event RoutedEventHandler LoadCheckedState { add => AddHandler(LoadCheckedStateEvent, value); remove => RemoveHandler(LoadCheckedStateEvent, value); }

    internal event RoutedEventHandler LoadIndeterminateState { add => AddHandler(LoadIndeterminateStateEvent, value); remove => RemoveHandler(LoadIndeterminateStateEvent, value); }

    internal CheckDirection CheckDirection
    {
        get => (CheckDirection)GetValue(CheckDirectionProperty);
        set => SetValue(CheckDirectionProperty, value);
    }

    internal bool LastStableState
    {
        get => (bool)GetValue(LastStableStateProperty);
        set => SetValue(LastStableStateProperty, value);
    }

    internal Brush? SliderBrush
    {
        set => SetValue(SliderBrushProperty, value);
        get => (Brush?)GetValue(SliderBrushProperty);
    }

    internal Brush? LoaderBrush
    {
        set => SetValue(LoaderBrushProperty, value);
        get => (Brush?)GetValue(LoaderBrushProperty);
    }

    public string OnLabel
    {
        set => SetValue(OnLabelProperty, value);
        get => (string)GetValue(OnLabelProperty);
    }

    public string OffLabel
    {
        set => SetValue(OffLabelProperty, value);
        get => (string)GetValue(OffLabelProperty);
    }

    public Visibility CheckboxLabelVisibility
    {
        set => SetValue(CheckboxLabelVisibilityProperty, value);
        get => (Visibility)GetValue(CheckboxLabelVisibilityProperty);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // If the element is missing or is not a Border, _slider stays null and every later state
        // change is cancelled by the guards below.
        _slider = Template.FindName(SliderName, this) as Border;
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
        base.OnMouseEnter(e);

        AttemptEnterCheckedHoverState();
    }

    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);

        AttemptEnterCheckPressedState();
    }

    protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseUp(e);

        // This preview handler runs ahead of the bubbling mouse-up that performs the click, so
        // IsChecked still holds its pre-click value here.
        if (IsChecked.GetValueOrDefault())
            RaiseEvent(new RoutedEventArgs(ExitCheckedSliderPressedEvent));
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
        base.OnMouseLeave(e);

        // Leaving while checked raises the exit event. Nothing is raised when the switch is
        // unchecked or indeterminate.
        if (IsChecked.GetValueOrDefault())
            RaiseEvent(new RoutedEventArgs(ExitCheckedSliderHoverEvent));
    }

    protected override void OnIndeterminate(RoutedEventArgs e)
    {
        // A null _slider yields a null IsInitialized, which ?? true turns into a block. Marking
        // the event handled and skipping the base means no Indeterminate event is raised.
        // OnChecked and OnUnchecked open with the same guard.
        if (!_slider?.IsInitialized ?? true)
        {
            e.Handled = true;

            return;
        }

        if (!IsThreeState)
        {
            // A two-state switch never stays indeterminate: a null IsChecked is set back to false,
            // which runs OnUnchecked.
            IsChecked = false;

            return;
        }

        // Example: checked then set to null gives CheckedToIndeterminate, while unchecked then set
        // to null gives UncheckedToIndeterminate.
        CheckDirection = LastStableState ? CheckDirection.CheckedToIndeterminate : CheckDirection.UncheckedToIndeterminate;

        base.OnIndeterminate(e);

        AttemptEnterCheckedState();
    }

    protected override void OnChecked(RoutedEventArgs e)
    {
        if (!_slider?.IsInitialized ?? true)
        {
            e.Handled = true;

            return;
        }

        ApplyTemplate();
        // LastStableState must be true before AttemptEnterCheckedState runs, or the hover and
        // pressed events would be skipped.
        LastStableState = true;
        CheckDirection = CheckDirection.Stable;

        base.OnChecked(e);

        AttemptEnterCheckedState();
    }

    protected override void OnUnchecked(RoutedEventArgs e)
    {
        if (!_slider?.IsInitialized ?? true)
        {
            e.Handled = true;

            return;
        }

        LastStableState = false;
        CheckDirection = CheckDirection.Stable;

        base.OnUnchecked(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Enter toggles through OnClick and stops there. Every other key, including Space, goes to
        // the base CheckBox handling.
        if (e.Key == Key.Return)
        {
            OnClick();

            e.Handled = true;

            return;
        }

        base.OnKeyDown(e);
    }

    protected override void OnToggle()
    {
        //https://referencesource.microsoft.com/#PresentationFramework/src/Framework/System/Windows/Controls/Primitives/ToggleButton.cs,60ba8c03b3fb471b
        var bindingExpression = GetBindingExpression(IsCheckedProperty);
        // When IsChecked is bound on a three-state switch, a click changes nothing unless the
        // binding was declared OneWayToSource or TwoWay. A binding left at BindingMode.Default is
        // blocked too, since only those two modes get through.
        if (bindingExpression != null && IsThreeState
            && bindingExpression.ParentBinding.Mode != BindingMode.OneWayToSource
            && bindingExpression.ParentBinding.Mode != BindingMode.TwoWay)
            return;

        base.OnToggle();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // A control loaded while invisible raises no load event, and nothing here replays it when
        // the control later becomes visible.
        if (!IsVisible) return;

        if (IsChecked is true)
            RaiseEvent(new RoutedEventArgs(LoadCheckedStateEvent));
        else if (IsChecked is null)
            RaiseEvent(new RoutedEventArgs(LoadIndeterminateStateEvent));
    }

    private void AttemptEnterCheckedHoverState()
    {
        if (LastStableState)
            RaiseEvent(new RoutedEventArgs(EnterCheckedHoverEvent));
    }

    private void AttemptEnterCheckPressedState()
    {
        if (LastStableState)
            RaiseEvent(new RoutedEventArgs(EnterCheckedPressedEvent));
    }

    /// <summary>
    /// Called after checked and indeterminate transitions. Both inner calls still require
    /// LastStableState, so entering indeterminate from unchecked raises nothing.
    /// </summary>
    private void AttemptEnterCheckedState()
    {
        if (IsMouseOver)
            AttemptEnterCheckedHoverState();

        if (IsPressed)
            AttemptEnterCheckPressedState();
    }
}
