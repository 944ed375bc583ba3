/*
 * A title bar control that drags, closes, maximizes, minimizes and restores the window hosting it.
 * When its template is applied, it records that window in Owner and wires the template parts named
 * Close, Maximize, Minimize and Restore to handlers that act on it, skipping any part that is
 * absent or is not a HeaderButton. Every handler goes through Owner, so the control must already
 * be inside a window when the template is applied.
 */
namespace ObteMex.Headers
{
    using System.Windows;
    using System.Windows.Controls;
    using ObteMex.Buttons;

    public class WindowHeaderBar : UserControl
    {
        #region Dependency props
        /// <summary>
        /// Set privately in OnApplyTemplate from Window.GetWindow, which gives null when the
        /// control is not inside a window at that moment.
        /// </summary>
        public static readonly DependencyProperty OwnerProperty =
            DependencyProperty.Register("Owner", typeof(Window), typeof(WindowHeaderBar));

        /// <summary>
        /// Defaults to true, and nothing in this class reads it, so any effect comes from the
        /// template.
        /// </summary>
        public static readonly DependencyProperty MaximizeControlsEnabledProperty =
            DependencyProperty.Register("MaximizeControlsEnabled", typeof(bool), typeof(WindowHeaderBar), new PropertyMetadata(true));
        #endregion

        static WindowHeaderBar()
        {
            // Makes WPF use the default style keyed by this type, which supplies the template
            // whose named parts are looked up below.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WindowHeaderBar), new FrameworkPropertyMetadata(typeof(WindowHeaderBar)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A left-button press anywhere on the bar starts a window drag through Drag.
            this.MouseDown += Drag;
            this.Owner = Window.GetWindow(this);

            if (this.Template.FindName("Close", this) is HeaderButton close)
            {
                close.Click += Close;
            }

            if (this.Template.FindName("Maximize", this) is HeaderButton maximize)
            {
                maximize.Click += Maximize;
            }

            if (this.Template.FindName("Minimize", this) is HeaderButton minimize)
            {
                minimize.Click += Minimize;
            }

            if (this.Template.FindName("Restore", this) is HeaderButton restore)
            {
                restore.Click += Restore;
            }
        }

        #region Props

        public Window Owner
        {
            get => (Window)GetValue(OwnerProperty);
            private set => SetValue(OwnerProperty, value);
        }

        public bool MaximizeControlsEnabled
        {
            get => (bool)GetValue(MaximizeControlsEnabledProperty);
            set => SetValue(MaximizeControlsEnabledProperty, value);
        }
        #endregion

        #region Events
        private void Close(object sender, RoutedEventArgs e)
        {
            // Moves focus to the hosting window's own owner window, if it has one, before the
            // hosting window closes.
            Owner.Owner?.Focus();
            Owner.Close();
        }

        private void Drag(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            // A maximized window is first set back to normal, so the drag moves a normal-sized
            // window.
            if (Owner.WindowState == WindowState.Maximized)
            {
                Owner.WindowState = WindowState.Normal;
            }

            Owner.DragMove();
        }

        private void Maximize(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Maximized;
        }

        private void Restore(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Normal;
        }

        private void Minimize(object sender, RoutedEventArgs e)
        {
            Owner.WindowState = WindowState.Minimized;
        }
        #endregion
    }
}
