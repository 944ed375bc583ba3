using System;
using System.Windows;
using System.Windows.Controls;
using Melranex.UI.Controls.Helpers;

namespace Melranex.UI.Controls.Controls.Window
{
    /// <summary>
    ///     Base window that takes the main window as owner and centers itself accounting for its shadow border.
    /// </summary>
    public class MelranexWindow : System.Windows.Window
    {
        private const string BorderWithShadow = "BorderWithShadow";
        private const string PathToWindowStyle = "pack://application:,,,/Melranex.UI.Controls;component/Styles/Window/MelranexWindow.xaml";
        private const string WindowStyleKey = "WindowStyle";

        /// <summary>
        ///     Identifies the WindowPlacementIgnoresShadow dependency property.
        /// </summary>
        public static readonly DependencyProperty WindowPlacementIgnoresShadowProperty =
            DependencyProperty.Register(nameof(WindowPlacementIgnoresShadow),
                typeof(bool), typeof(MelranexWindow),
                new PropertyMetadata(true));

        private bool _isLocationSet;

        /// <summary>
        ///     Overrides the default style key of the <see cref="MelranexWindow" /> class.
        /// </summary>
        static MelranexWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MelranexWindow),
                new FrameworkPropertyMetadata(typeof(MelranexWindow)));
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the open position of the window accounts for the shadow border width.
        /// </summary>
        public bool WindowPlacementIgnoresShadow
        {
            get => (bool)GetValue(WindowPlacementIgnoresShadowProperty);
            set => SetValue(WindowPlacementIgnoresShadowProperty, value);
        }

        /// <summary>
        ///     Determines if the window should align at the center of the parent window.
        /// </summary>
        public bool AlignToCenter { get; set; } = true;

        /// <summary>
        ///     Set the focus on the parent window when the child window is closed.
        /// </summary>
        public MelranexWindow()
        {
            // Focus goes back to the owner as soon as closing starts, before the window is gone.
            Closing += (sender, args) => { Owner?.Focus(); };
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <inheritdoc />
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            System.Windows.Window app = Application.Current.MainWindow;

            // The main window cannot own itself, and an owner that is not visible is not used, so
            // the window keeps no owner in that case.
            if (!ReferenceEquals(this, app) && app != null && app.IsVisible)
            {
                Owner = app;
            }

            // A title that only repeats the data context's ToString is treated as unset and
            // replaced.
            if (string.IsNullOrWhiteSpace(Title) || DataContext?.ToString() == Title)
            {
                // The owner's title is copied only when it is a real caption, not the owner's or
                // its data context's ToString.
                if (Owner?.Title != null && Owner?.Title != Owner?.ToString() &&
                    Owner?.Title != Owner?.DataContext?.ToString())
                {
                    Title = Owner?.Title;
                }
            }

            // The style is loaded and set in code here as well as through the default style key;
            // subclasses run this first and then set their own style on top.
            var styleDictionary = new ResourceDictionary { Source = new Uri(PathToWindowStyle) };

            if (ReadLocalValue(StyleProperty) == DependencyProperty.UnsetValue &&
                styleDictionary[WindowStyleKey] is Style defaultStyle)
            {
                Style = defaultStyle;
            }
        }

        /// <inheritdoc />
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // Placement runs only on the first activation, so the user can move the window
            // afterwards without it jumping back.
            if (_isLocationSet)
            {
                return;
            }

            UpdateWindowLocation(WindowPlacementIgnoresShadow);
            _isLocationSet = true;
        }

        /// <summary>
        /// Updates the window's starting location.
        /// </summary>
        /// <param name="accountForShadowBorder">Determines if the shadow border should be accounted for when the windows opens.</param>
        public void UpdateWindowLocation(bool accountForShadowBorder = true)
        {
            // Template is only read here, so this must run after a template is applied.
            var windowShadowBorder = Template.FindName(BorderWithShadow, this) as Border;

            // Manual placement needs both the template shadow border and an owner; otherwise WPF
            // centres the window on its owner.
            if (windowShadowBorder != null && Owner != null && accountForShadowBorder)
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                PanelPlacementCalculator.CenterWindowWithShadow(windowShadowBorder, this);
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Setting the flag here as well stops the first activation from placing the window
            // again after an earlier call.
            _isLocationSet = true;
        }
    }
}
