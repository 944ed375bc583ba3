/*
 * Provides a custom title bar that drives the MelranexWindow hosting it. When the template is
 * applied, it finds that window, wires dragging and double-clicking on the bar itself, and hooks
 * named template buttons to close, minimize, maximize, restore and back actions. Its WindowState
 * property mirrors the owner's state and is updated both by the owner's StateChanged event and
 * directly by each state button. Title starts from the application's main window and may be
 * replaced by the owner's title. Back and close clicks are re-raised as bubbling routed events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Window;

namespace Melranex.UI.Controls.Controls.TitleBar
{
    public class TitleBar : Control
    {
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate; a part that is absent or is
        /// not an IconButton is left unwired without error.
        /// </summary>
        private const string CloseButton = "CloseButton";
        private const string MinimizeButton = "MinimizeButton";
        private const string MaximizeButton = "MaximizeButton";
        private const string RestoreButton = "RestoreButton";
        private const string BackButtonName = "BackButton";

        /// <summary>
        /// The default is the only layout under which double-clicking the bar toggles maximize;
        /// under any other layout DoubleClick does nothing.
        /// </summary>
        public static readonly DependencyProperty TitleBarButtonsLayoutProperty =
            DependencyProperty.Register(nameof(TitleBarButtonsLayout), typeof(TitleBarButtonsLayout),
                typeof(TitleBar), new PropertyMetadata(TitleBarButtonsLayout.CloseMaximizeRestoreMinimize));

        /// <summary>
        /// This is a local copy of the owner's state for the template to bind to. In this class it
        /// is refreshed only by the owner's StateChanged and by the button handlers, not read from
        /// the owner when the template is applied.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty =
            DependencyProperty.Register(nameof(WindowState), typeof(WindowState), typeof(TitleBar),
                new PropertyMetadata(WindowState.Normal));

        /// <summary>
        /// Read only in OnApplyTemplate, so changing it after the template is applied neither adds
        /// nor removes the drag handler.
        /// </summary>
        public static readonly DependencyProperty IsDraggingDisabledProperty =
            DependencyProperty.Register(
                nameof(IsDraggingDisabled),
                typeof(bool),
                typeof(TitleBar), new PropertyMetadata(false));

        public static readonly DependencyProperty IsBackButtonVisibleInternalProperty =
            DependencyProperty.Register(
                nameof(IsBackButtonVisibleInternal),
                typeof(bool),
                typeof(TitleBar), new PropertyMetadata(false));

        /// <summary>
        /// Both events bubble, so handlers attached on any ancestor of the bar receive them as well
        /// as those added through the event wrappers below.
        /// </summary>
        private static readonly RoutedEvent BackButtonClickedEvent =
            EventManager.RegisterRoutedEvent(
                nameof(BackButtonClicked),
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(TitleBar));

        private static readonly RoutedEvent CloseButtonClickedEvent =
            EventManager.RegisterRoutedEvent(
                nameof(CloseButtonClicked),
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(TitleBar));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                nameof(Title),
                typeof(string),
                typeof(TitleBar), new PropertyMetadata(default(string)));

        public static readonly DependencyProperty OuterCornerRadiusProperty =
            DependencyProperty.Register(
                nameof(OuterCornerRadius),
                typeof(CornerRadius),
                typeof(TitleBar), new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Set in OnApplyTemplate from OuterCornerRadius, so a later change to OuterCornerRadius
        /// does not reach it until the template is applied again.
        /// </summary>
        internal static readonly DependencyProperty CloseButtonCornerRadiusProperty =
            DependencyProperty.Register(
                nameof(CloseButtonCornerRadius),
                typeof(CornerRadius),
                typeof(TitleBar), new PropertyMetadata(default(CornerRadius)));

        internal static readonly DependencyProperty BackButtonCornerRadiusProperty =
            DependencyProperty.Register(
                nameof(BackButtonCornerRadius),
                typeof(CornerRadius),
                typeof(TitleBar), new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Stays null until OnApplyTemplate finds that the bar's window is a MelranexWindow.
        /// </summary>
        private MelranexWindow _owner;

        static TitleBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(typeof(TitleBar)));
        }

        public TitleBar()
        {
            // This is the first title guess, null when there is no application or main window; the
            // Owner setter may replace it later.
            Title = Application.Current?.MainWindow?.Title;
        }

        public MelranexWindow Owner
        {
            get => _owner;
            private set
            {
                _owner = value;
                if (value != null)
                {
                    if (_owner.Title != null)
                    {
                        // Copies the owner's title only when it is non-null and differs both from
                        // the window's own ToString() text and from its DataContext's ToString()
                        // text. Otherwise the title taken in the constructor stays.
                        if (_owner.Title != _owner.ToString() && (_owner.DataContext == null ||
                                                                  _owner.Title != _owner.DataContext.ToString()))
                        {
                            Title = _owner.Title;
                        }
                    }
                }
            }
        }

        public event RoutedEventHandler BackButtonClicked
        {
            add => AddHandler(BackButtonClickedEvent, value);
            remove => RemoveHandler(BackButtonClickedEvent, value);
        }

        public event RoutedEventHandler CloseButtonClicked
        {
            add => AddHandler(CloseButtonClickedEvent, value);
            remove => RemoveHandler(CloseButtonClickedEvent, value);
        }

        public bool IsBackButtonVisibleInternal
        {
            get => (bool)GetValue(IsBackButtonVisibleInternalProperty);
            set => SetValue(IsBackButtonVisibleInternalProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public TitleBarButtonsLayout TitleBarButtonsLayout
        {
            get => (TitleBarButtonsLayout)GetValue(TitleBarButtonsLayoutProperty);
            set => SetValue(TitleBarButtonsLayoutProperty, value);
        }

        public WindowState WindowState
        {
            get => (WindowState)GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }

        public CornerRadius OuterCornerRadius
        {
            get => (CornerRadius)GetValue(OuterCornerRadiusProperty);
            set => SetValue(OuterCornerRadiusProperty, value);
        }

        internal CornerRadius BackButtonCornerRadius
        {
            get => (CornerRadius)GetValue(BackButtonCornerRadiusProperty);
            set => SetValue(BackButtonCornerRadiusProperty, value);
        }

        internal CornerRadius CloseButtonCornerRadius
        {
            get => (CornerRadius)GetValue(CloseButtonCornerRadiusProperty);
            set => SetValue(CloseButtonCornerRadiusProperty, value);
        }

        public bool IsDraggingDisabled
        {
            get => (bool)GetValue(IsDraggingDisabledProperty);
            set => SetValue(IsDraggingDisabledProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Checked once, at template time: if dragging is disabled then, the bar never gets a
            // drag handler.
            if (!IsDraggingDisabled)
            {
                MouseLeftButtonDown += Drag;
            }

            MouseDoubleClick += DoubleClick;

            // The steps below use Owner, so the title bar expects to be hosted in a
            // MelranexWindow; elsewhere (a plain window, the designer) Owner is not set.
            if (System.Windows.Window.GetWindow(this) is MelranexWindow owner)
            {
                Owner = owner;
            }

            // Subscribes only when an owner was found; the handler keeps WindowState in step with
            // state changes not made through this bar's buttons.
            Owner?.StateChanged += OwnerOnStateChanged;
            if (Template.FindName(CloseButton, this) is IconButton close)
            {
                close.Click += Close;
            }

            if (Template.FindName(MinimizeButton, this) is IconButton minimize)
            {
                minimize.Click += Minimize;
            }

            if (Template.FindName(RestoreButton, this) is IconButton restore)
            {
                restore.Click += Restore;
            }

            if (Template.FindName(MaximizeButton, this) is IconButton maximize)
            {
                maximize.Click += Maximize;
            }

            if (Template.FindName(BackButtonName, this) is IconButton backButton)
            {
                backButton.Click += BackButtonOnClick;
            }

            // The back button takes only the outer top-left radius and the close button only the
            // top-right. For example, OuterCornerRadius 8,8,0,0 gives back 8,0,0,0 and close
            // 0,8,0,0.
            BackButtonCornerRadius = new CornerRadius(OuterCornerRadius.TopLeft, 0, 0, 0);
            CloseButtonCornerRadius = new CornerRadius(0, OuterCornerRadius.TopRight, 0, 0);
        }

        private void OwnerOnStateChanged(object sender, EventArgs e)
        {
            // Copies the owner's new state so that bindings on WindowState follow the window.
            WindowState = Owner.WindowState;
        }

        private void BackButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Re-raises the button's click as this bar's own BackButtonClicked, so listeners need
            // no access to the template part.
            RaiseEvent(new RoutedEventArgs(BackButtonClickedEvent));
        }

        private void DoubleClick(object sender, RoutedEventArgs e)
        {
            // Double-click toggles maximize only under the default layout.
            if (TitleBarButtonsLayout == TitleBarButtonsLayout.CloseMaximizeRestoreMinimize)
            {
                HandleDoubleClick();
            }
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Handlers run synchronously before the window closes, and setting Handled does not
            // stop the close. Focus then moves to the owner's own Owner window, if it has one,
            // before Close.
            RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent));
            Owner.Owner?.Focus();
            Owner.Close();
        }

        private void Drag(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so any other button returns early.
            if (e.ChangedButton != MouseButton.Left)
                return;

            Owner.DragMove();
        }

        private void Minimize(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Minimized;
            // The mirror is set directly as well as through StateChanged, so WindowState is
            // already correct when this handler returns.
            WindowState = WindowState.Minimized;
        }

        private void Maximize(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Maximized;
            WindowState = WindowState.Maximized;
        }

        private void Restore(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Normal;
            WindowState = WindowState.Normal;
        }

        private void HandleDoubleClick()
        {
            // Maximizes only when both the mirror and the owner report Normal; every other
            // combination restores. For example, a mirror of Maximized with an owner of Normal
            // leads to Restore, which sets both to Normal.
            if (WindowState == WindowState.Normal && Owner.WindowState == WindowState.Normal)
            {
                Maximize(this, null);
            }
            else
            {
                Restore(this, null);
            }
        }
    }
}
