using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Melranex.UI.Controls.Controls.Buttons;

namespace Melranex.UI.Controls.Controls.Window.Dialog
{
    /// <summary>
    /// A window based on the Windows 10 Fluent UI Dialog Window control.
    /// <para>
    /// This window type has a simple title, the close button option in the top right corner, a native content region and a footer
    /// reserved for the dialogs buttons.
    /// </para>
    /// </summary>
    [ContentPropertyAttribute("DialogContent")]
    public class Dialog : MelranexWindow
    {
        private const string SecondaryButtonContentPresenter = "SecondaryButtonContentPresenter";
        private const string TertiaryButtonContentPresenter = "TertiaryButtonContentPresenter";

        private const string PathToDialog = @"pack://application:,,,/Melranex.UI.Controls;component/Styles/Window/Dialog/Dialog.xaml";
        private const string DialogStyleName = "DialogStyle";
        private const string CloseButton = "CloseButton";
        
        /// <summary>
        /// Identifies the DialogTitle dependency property.
        /// </summary>
        public static readonly DependencyProperty DialogTitleProperty = DependencyProperty.Register("DialogTitle", typeof(string),
            typeof(Dialog), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the DialogContent dependency property.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register("DialogContent", typeof(Object),
            typeof(Dialog), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the PrimaryButton dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryButtonProperty = DependencyProperty.Register("PrimaryButton", typeof(StandardButton),
            typeof(Dialog), new PropertyMetadata(null, OnButtonPropertyChanged));

        /// <summary>
        /// Identifies the SecondaryButton dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryButtonProperty = DependencyProperty.Register("SecondaryButton", typeof(StandardButton),
            typeof(Dialog), new PropertyMetadata(null, OnButtonPropertyChanged));

        /// <summary>
        /// Identifies the TertiaryButton dependency property.
        /// </summary>
        public static readonly DependencyProperty TertiaryButtonProperty = DependencyProperty.Register("TertiaryButton", typeof(StandardButton),
            typeof(Dialog), new PropertyMetadata(null, OnButtonPropertyChanged));

        /// <summary>
        /// Identifies the IsLarge dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLargeProperty = DependencyProperty.Register("IsLarge", typeof(bool),
            typeof(Dialog), new PropertyMetadata(false));

        static Dialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Dialog), new FrameworkPropertyMetadata(typeof(Dialog)));
        }

        /// <inheritdoc />
        protected override void OnInitialized(EventArgs e)
        {
            // A style the caller set in markup is kept, as in the base window.
            var styleSet = ReadLocalValue(StyleProperty) != DependencyProperty.UnsetValue;
            base.OnInitialized(e);

            var styleDictionary = new ResourceDictionary { Source = new Uri(PathToDialog) };

            // Set after the base call, so the dialog style overrides the base window style.
            if (!styleSet && styleDictionary[DialogStyleName] is Style defaultStyle)
            {
                Style = defaultStyle;
            }
        }

        /// <summary>
        /// Gets or sets the title of the dialog.
        /// A dialog always has a title. If you don't set a string for the title in the xaml, then the title element is hidden.
        /// </summary>
        public string DialogTitle
        {
            get => (string)GetValue(DialogTitleProperty);
            set => SetValue(DialogTitleProperty, value);
        }

        /// <summary>
        /// Gets or sets the content of the Melranex.UI.Controls.Controls.Window.Dialog.Dialog control.
        /// Dialog content is the primary content of the dialog.
        /// </summary>
        public Object DialogContent
        {
            get => GetValue(DialogContentProperty);
            set => SetValue(DialogContentProperty, value);
        }

        /// <summary>
        /// Gets or sets the primary button of this dialog.
        /// Primary button is the important one and always placed to the right.
        /// The apperance of primary button is different from secondary and tertiary buttons.
        /// </summary>
        public StandardButton PrimaryButton
        {
            get => (StandardButton)GetValue(PrimaryButtonProperty);
            set => SetValue(PrimaryButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets the secondary button of this dialog.
        /// Secondary button is placed at the left of primary button.
        /// </summary>
        public StandardButton SecondaryButton
        {
            get => (StandardButton)GetValue(SecondaryButtonProperty);
            set => SetValue(SecondaryButtonProperty, value);
        }

        /// <summary>
        /// Optional tertiary button of this dialog.
        /// Tertiary button is the most unimportant one and placed at the left.
        /// </summary>
        public StandardButton TertiaryButton
        {
            get => (StandardButton)GetValue(TertiaryButtonProperty);
            set => SetValue(TertiaryButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets the value that indicates if the window is large or regular.
        /// </summary>
        public bool IsLarge
        {
            get => (bool)GetValue(IsLargeProperty);
            set => SetValue(IsLargeProperty, value);
        }

        /// <summary>
        /// Hides the secondary and tertiary button presenters whose buttons are collapsed or empty, then calls base.OnActivated.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // These run before the base OnActivated so the footer is final before the first
            // placement uses the window size.
            SetButtonsVisibility(SecondaryButtonContentPresenter);
            SetButtonsVisibility(TertiaryButtonContentPresenter);

            base.OnActivated(e);
        }

        private void SetButtonsVisibility(string buttonName)
        {
            // The primary button presenter is never checked, so it stays visible even when empty.
            if (Template.FindName(buttonName, this) is ContentPresenter cp)
            {
                if (cp.Content is StandardButton button)
                {
                    var content = button.Content?.ToString();

                    // A button whose content is null or has an empty ToString counts as unused.
                    // Once collapsed, the presenter is never made visible again in this code.
                    if (button.Visibility == Visibility.Collapsed || string.IsNullOrEmpty(content))
                    {
                        cp.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private static void OnButtonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value, when a button is cleared, leaves the previous button's alignment as it
            // was.
            if (e.NewValue is StandardButton button)
            {
                button.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
        }

        /// @cond
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (Template.FindName(CloseButton, this) is IconButton closeButton)
            {
                // This only calls Close, so the closing handlers, including the focus return to
                // the owner, still run.
                closeButton.Click += (s, e) =>
                {
                    Close();
                };
            }
        }
        /// @endcond
    }
}
