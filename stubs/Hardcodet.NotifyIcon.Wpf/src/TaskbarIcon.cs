// Stand-in for Hardcodet.NotifyIcon.Wpf (not served on NuGet): only the members the client calls.
// The icon in Windows' notification area is Windows Forms' NotifyIcon (the app's own icon, the
// tooltip text); this element holds the tooltip, popup and context menu, and shows the tray popup
// and the balloons as WPF popups.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SystemColors = System.Windows.SystemColors;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// A tray icon as a WPF element. <see cref="TrayPopup"/> is hosted in
    /// <see cref="TrayPopupResolved"/>; balloons open in <see cref="CustomBalloon"/>, one at a time.
    /// </summary>
    public class TaskbarIcon : FrameworkElement
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(TaskbarIcon));

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(TaskbarIcon),
                new PropertyMetadata(null, (d, e) => ((TaskbarIcon) d).SetNotifyIconText()));

        public static readonly DependencyProperty TrayPopupProperty =
            DependencyProperty.Register(nameof(TrayPopup), typeof(UIElement), typeof(TaskbarIcon),
                new PropertyMetadata(null, (d, e) => ((TaskbarIcon) d).OnTrayPopupChanged((UIElement) e.NewValue)));

        private static readonly DependencyPropertyKey TrayPopupResolvedPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(TrayPopupResolved), typeof(Popup), typeof(TaskbarIcon),
                new PropertyMetadata(null));

        public static readonly DependencyProperty TrayPopupResolvedProperty = TrayPopupResolvedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CustomBalloonPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(CustomBalloon), typeof(Popup), typeof(TaskbarIcon),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CustomBalloonProperty = CustomBalloonPropertyKey.DependencyProperty;

        public static readonly RoutedEvent TrayBalloonTipClickedEvent =
            EventManager.RegisterRoutedEvent(nameof(TrayBalloonTipClicked), RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(TaskbarIcon));

        private DispatcherTimer _balloonCloseTimer;

        private System.Windows.Forms.NotifyIcon _notifyIcon;

        /// <summary>
        /// Once loaded, the icon shows in the notification area until the app's dispatcher shuts
        /// down: a left click opens the tray popup, a right click the context menu.
        /// </summary>
        public TaskbarIcon()
        {
            Loaded += (s, e) =>
            {
                if (_notifyIcon != null) return;
                _notifyIcon = new System.Windows.Forms.NotifyIcon
                {
                    Icon = System.Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath!) ?? System.Drawing.SystemIcons.Application
                };
                SetNotifyIconText();
                _notifyIcon.MouseUp += (_, click) =>
                {
                    if (click.Button == System.Windows.Forms.MouseButtons.Left) OpenTrayPopup();
                    else if (click.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
                    {
                        ContextMenu.DataContext ??= DataContext;
                        ContextMenu.Placement = PlacementMode.MousePoint;
                        ContextMenu.IsOpen = true;
                    }
                };
                _notifyIcon.Visible = true;
                Dispatcher.ShutdownStarted += (_, _) => _notifyIcon.Dispose();
            };
        }

        /// <summary>Windows keeps at most 127 characters of a tray icon's text.</summary>
        private void SetNotifyIconText()
        {
            if (_notifyIcon == null) return;
            var text = ToolTipText ?? string.Empty;
            _notifyIcon.Text = text.Length > 127 ? text[..127] : text;
        }

        public ImageSource IconSource
        {
            get => (ImageSource) GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public string ToolTipText
        {
            get => (string) GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        public UIElement TrayPopup
        {
            get => (UIElement) GetValue(TrayPopupProperty);
            set => SetValue(TrayPopupProperty, value);
        }

        /// <summary>The popup that hosts <see cref="TrayPopup"/>.</summary>
        public Popup TrayPopupResolved => (Popup) GetValue(TrayPopupResolvedProperty);

        /// <summary>The popup of the balloon that is showing, or null.</summary>
        public Popup CustomBalloon => (Popup) GetValue(CustomBalloonProperty);

        /// <summary>Raised when the user clicks a balloon tip.</summary>
        public event RoutedEventHandler TrayBalloonTipClicked
        {
            add => AddHandler(TrayBalloonTipClickedEvent, value);
            remove => RemoveHandler(TrayBalloonTipClickedEvent, value);
        }

        /// <summary>
        /// Shows a standard balloon (title and message); a click on it raises
        /// <see cref="TrayBalloonTipClicked"/>.
        /// </summary>
        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            var content = new StackPanel { Margin = new Thickness(8) };
            content.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            content.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            var balloon = new Border
            {
                Child = content,
                Background = SystemColors.InfoBrush,
                BorderBrush = SystemColors.ActiveBorderBrush,
                BorderThickness = new Thickness(1),
                MaxWidth = 360
            };
            balloon.MouseLeftButtonUp += (s, e) =>
            {
                CloseBalloon();
                RaiseEvent(new RoutedEventArgs(TrayBalloonTipClickedEvent, this));
            };

            ShowCustomBalloon(balloon, PopupAnimation.Fade, 10000);
        }

        /// <summary>
        /// Shows <paramref name="balloon"/> in its own popup, replacing a balloon that is showing;
        /// with a timeout it closes after that many milliseconds.
        /// </summary>
        public void ShowCustomBalloon(UIElement balloon, PopupAnimation animation, int? timeout)
        {
            if (balloon == null) throw new ArgumentNullException(nameof(balloon));

            CloseBalloon();

            var popup = new Popup
            {
                Child = balloon,
                AllowsTransparency = true,
                PopupAnimation = animation,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = SystemParameters.WorkArea.Right,
                VerticalOffset = SystemParameters.WorkArea.Bottom,
                StaysOpen = true
            };
            if (balloon is FrameworkElement element && element.DataContext == null)
            {
                element.DataContext = DataContext;
            }

            SetValue(CustomBalloonPropertyKey, popup);
            popup.IsOpen = true;

            if (timeout.HasValue)
            {
                _balloonCloseTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout.Value) };
                _balloonCloseTimer.Tick += (s, e) => CloseBalloon();
                _balloonCloseTimer.Start();
            }
        }

        /// <summary>Closes the balloon that is showing, if any.</summary>
        public void CloseBalloon()
        {
            _balloonCloseTimer?.Stop();
            _balloonCloseTimer = null;

            var popup = CustomBalloon;
            if (popup == null) return;

            popup.IsOpen = false;
            popup.Child = null;
            SetValue(CustomBalloonPropertyKey, null);
        }

        /// <summary>A left click opens the tray popup, as the real icon's default activation does.</summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            OpenTrayPopup();
        }

        private void OpenTrayPopup()
        {
            if (TrayPopupResolved != null)
            {
                TrayPopupResolved.IsOpen = true;
            }
        }

        private void OnTrayPopupChanged(UIElement popupContent)
        {
            if (TrayPopupResolved != null)
            {
                TrayPopupResolved.IsOpen = false;
                TrayPopupResolved.Child = null;
            }

            if (popupContent == null)
            {
                SetValue(TrayPopupResolvedPropertyKey, null);
                return;
            }

            // A content without its own DataContext takes the icon's, as bindings in the popup
            // expect.
            if (popupContent is FrameworkElement element && element.DataContext == null)
            {
                element.DataContext = DataContext;
            }

            SetValue(TrayPopupResolvedPropertyKey, new Popup
            {
                Child = popupContent,
                AllowsTransparency = true,
                Placement = PlacementMode.Mouse,
                StaysOpen = false
            });
        }
    }
}
