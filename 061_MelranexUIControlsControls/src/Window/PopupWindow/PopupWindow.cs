using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Bars;
using Melranex.UI.Controls.Controls.TitleBar;

namespace Melranex.UI.Controls.Controls.Window.PopupWindow
{
    /// <summary>
    /// A window based on the Windows 10 Fluent UI Dialog Window control.
    /// <para>
    /// This window type utilises a TitleBar control, a footer which can be setup to different
    /// formats and a native region to contain any UIElements for the content of the window.
    /// </para>
    /// </summary>
    [ContentPropertyAttribute("PopupWindowContent")]
    public class PopupWindow : MelranexWindow
    {
        private const string PathToPopupWindow = @"pack://application:,,,/Melranex.UI.Controls;component/Styles/Window/PopupWindow/PopupWindow.xaml";
        private const string PopupWindowStyleName = "PopupWindowStyle";

        private const string ForwardArrowButton = "ForwardArrowButton";
        private const string BackwardsArrowButton = "BackwardsArrowButton";
        private const string TitleBarName = "TitleBar";
        private const string BorderName = "BorderWithShadow";

        private Border _border;

        /// <summary>
        /// Identifies the PopupWindowContent dependency property.
        /// </summary>
        public static readonly DependencyProperty PopupWindowContentProperty = DependencyProperty.Register("PopupWindowContent", typeof(object),
            typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the PrimaryButton dependency property.
        /// </summary>
        public static readonly DependencyProperty PrimaryButtonProperty = DependencyProperty.Register("PrimaryButton", typeof(StandardButton),
            typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the SecondaryButton dependency property.
        /// </summary>
        public static readonly DependencyProperty SecondaryButtonProperty = DependencyProperty.Register("SecondaryButton", typeof(StandardButton),
            typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the IsLarge dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLargeProperty = DependencyProperty.Register("IsLarge", typeof(bool),
            typeof(PopupWindow), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the TitleBarButtonsLayout dependency property.
        /// </summary>

        public static readonly DependencyProperty TitleBarButtonsLayoutProperty = DependencyProperty.Register("TitleBarButtonsLayout", typeof(TitleBarButtonsLayout),
            typeof(PopupWindow), new PropertyMetadata(TitleBarButtonsLayout.CloseMaximizeRestoreMinimize));

        /// <summary>
        /// Identifies the ShowNavigation dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowNavigationProperty = DependencyProperty.Register("ShowNavigation", typeof(bool),
            typeof(PopupWindow), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the HyperlinkTextblock dependency property.
        /// </summary>
        public static readonly DependencyProperty HyperLinkTextBlockProperty = DependencyProperty.Register("HyperLinkTextBlock", typeof(TextBlock),
            typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the FooterLayoutType dependency property.
        /// </summary>
        public static readonly DependencyProperty FooterLayoutTypeProperty = DependencyProperty.Register("FooterLayoutType", typeof(PopupWindowFooterLayoutType),
            typeof(PopupWindow), new PropertyMetadata(PopupWindowFooterLayoutType.ButtonsOnly));

        /// <summary>
        /// Identifies the InfoBar dependency property.
        /// </summary>
        public static readonly DependencyProperty InfoBarProperty =
            DependencyProperty.Register("InfoBar", typeof(InfoBar),
                typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the ShowInfoBar dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowInfoBarProperty =
            DependencyProperty.Register("ShowInfoBar", typeof(bool),
                typeof(PopupWindow), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the CheckboxText dependency property.
        /// </summary>
        public static readonly DependencyProperty CheckboxTextProperty =
            DependencyProperty.Register("CheckboxText", typeof(string),
                typeof(PopupWindow), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the ForwardArrowClick routed event.
        /// </summary>
        public static readonly RoutedEvent ForwardArrowClickEvent =
            EventManager.RegisterRoutedEvent("ForwardArrowClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(PopupWindow));

        /// <summary>
        /// Identifies the BackwardArrowClick routed event.
        /// </summary>
        public static readonly RoutedEvent BackwardArrowClickEvent =
            EventManager.RegisterRoutedEvent("BackwardArrowClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(PopupWindow));

        /// <summary>
        /// Identifies the CloseButtonClicked routed event.
        /// </summary>
        private static readonly RoutedEvent CloseButtonClickedEvent =
            EventManager.RegisterRoutedEvent("CloseButtonClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(PopupWindow));

        /// <summary>
        /// Identifies the IsDraggingDisabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsDraggingDisabledProperty =
            DependencyProperty.Register("IsDraggingDisabled", typeof(bool),
                typeof(PopupWindow), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the IsLastPage dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLastPageProperty =
            DependencyProperty.Register("IsLastPage", typeof(bool),
                typeof(PopupWindow), new PropertyMetadata(false));

        /// <summary>
        /// Identifies the IsFirstPage dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFirstPageProperty =
            DependencyProperty.Register("IsFirstPage", typeof(bool),
                typeof(PopupWindow), new PropertyMetadata(false));

        static PopupWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));
        }

        /// <summary>
        /// Gets or sets the layout of the title bar buttons.
        /// </summary>
        public TitleBarButtonsLayout TitleBarButtonsLayout
        {
            get { return (TitleBarButtonsLayout)GetValue(TitleBarButtonsLayoutProperty); }
            set { SetValue(TitleBarButtonsLayoutProperty, value); }
        }
        /// <summary>
        /// Gets or sets the content of the Melranex.UI.Controls.Controls.Window.PopupWindow.PopupWindow control.
        /// </summary>
        public Object PopupWindowContent
        {
            get { return GetValue(PopupWindowContentProperty); }
            set { SetValue(PopupWindowContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the primary button at the bottom of the popup window.
        /// </summary>
        public StandardButton PrimaryButton
        {
            get => (StandardButton)GetValue(PrimaryButtonProperty);
            set => SetValue(PrimaryButtonProperty, value);
        }

        /// <summary>
        /// Gets or sets the secondary button at the bottom of the popup window.
        /// </summary>
        public StandardButton SecondaryButton
        {
            get => (StandardButton)GetValue(SecondaryButtonProperty);
            set => SetValue(SecondaryButtonProperty, value);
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
        /// Gets or sets the value that indicates if the navigation buttons are visible.
        /// </summary>
        public bool ShowNavigation
        {
            get => (bool)GetValue(ShowNavigationProperty);
            set => SetValue(ShowNavigationProperty, value);
        }

        /// <summary>
        /// Gets or sets the hyperlink textblock based on url set.
        /// </summary>
        public TextBlock HyperLinkTextBlock
        {
            get => (TextBlock)GetValue(HyperLinkTextBlockProperty);
            set => SetValue(HyperLinkTextBlockProperty, value);
        }

        /// <summary>
        /// Gets or sets the footer layout type of the popup window.
        /// </summary>
        public PopupWindowFooterLayoutType FooterLayoutType
        {
            get => (PopupWindowFooterLayoutType)GetValue(FooterLayoutTypeProperty);
            set => SetValue(FooterLayoutTypeProperty, value);
        }

        /// <summary>
        /// Gets or sets the bar with information (InfoBar) at the bottom of the popup window.
        /// </summary>
        public InfoBar InfoBar
        {
            get => (InfoBar)GetValue(InfoBarProperty);
            set => SetValue(InfoBarProperty, value);
        }

        /// <summary>
        /// Gets or sets the value that indicates if the InfoBar is shown.
        /// </summary>
        public bool ShowInfoBar
        {
            get => (bool)GetValue(ShowInfoBarProperty);
            set => SetValue(ShowInfoBarProperty, value);
        }

        /// <summary>
        /// Gets or sets the checkbox text of the popup window.
        /// </summary>
        public string CheckboxText
        {
            get => (string)GetValue(CheckboxTextProperty);
            set => SetValue(CheckboxTextProperty, value);
        }

        /// <summary>
        /// Occurs when the forward arrow button is clicked.
        /// </summary>
        public event RoutedEventHandler ForwardArrowClick
        {
            add { AddHandler(ForwardArrowClickEvent, value); }
            remove { RemoveHandler(ForwardArrowClickEvent, value); }
        }

        /// <summary>
        /// Occurs when the backward arrow button is clicked.
        /// </summary>
        public event RoutedEventHandler BackwardArrowClick
        {
            add { AddHandler(BackwardArrowClickEvent, value); }
            remove { RemoveHandler(BackwardArrowClickEvent, value); }
        }

        /// <summary>
        /// Occurs when the close button is clicked.
        /// </summary>
        public event RoutedEventHandler CloseButtonClicked
        {
            add { AddHandler(CloseButtonClickedEvent, value); }
            remove { RemoveHandler(CloseButtonClickedEvent, value); }
        }

        /// <summary>
        /// Determines if the dragging option of the window should be enabled or disabled.
        /// </summary>
        public bool IsDraggingDisabled
        {
            get => (bool)GetValue(IsDraggingDisabledProperty);
            set => SetValue(IsDraggingDisabledProperty, value);
        }

        /// <summary>
        /// Gets or set if it's the last page of a wizard.
        /// </summary>
        public bool IsLastPage
        {
            get => (bool)GetValue(IsLastPageProperty);
            set => SetValue(IsLastPageProperty, value);
        }

        /// <summary>
        /// Gets or set if it's the first page of a wizard.
        /// </summary>
        public bool IsFirstPage
        {
            get => (bool)GetValue(IsFirstPageProperty);
            set => SetValue(IsFirstPageProperty, value);
        }

        /// @cond
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handlers are attached each time a template is applied; the named parts are
            // optional and are skipped when a template leaves them out.
            if (Template.FindName(ForwardArrowButton, this) is IconButton forwardButton)
            {
                // The click is raised again as this window's own bubbling event, so callers handle
                // ForwardArrowClick and never reach into the template.
                forwardButton.Click += (sender, args) => { RaiseEvent(new RoutedEventArgs(ForwardArrowClickEvent)); };
            }

            if (Template.FindName(BackwardsArrowButton, this) is IconButton backButton)
            {
                backButton.Click += (sender, args) => { RaiseEvent(new RoutedEventArgs(BackwardArrowClickEvent)); };
            }

            if (Template.FindName(TitleBarName, this) is TitleBar.TitleBar titleBar)
            {
                // The title bar close click is passed on as CloseButtonClicked; the window does
                // not close itself here.
                titleBar.CloseButtonClicked += (sender, args) => { RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent)); };
            }

            // Stays null when the template has no border with this name.
            _border = Template.FindName(BorderName, this) as Border;
        }

        /// <inheritdoc />
        protected override void OnInitialized(EventArgs e)
        {
            // A style the caller set in markup is kept, as in the base window.
            var styleSet = ReadLocalValue(StyleProperty) != DependencyProperty.UnsetValue;
            base.OnInitialized(e);

            // Runs after the base OnInitialized, so this style replaces the base window style that
            // was just set.
            var styleDictionary = new ResourceDictionary { Source = new Uri(PathToPopupWindow) };

            if (!styleSet && styleDictionary[PopupWindowStyleName] is Style defaultStyle)
            {
                Style = defaultStyle;
            }
        }

        /// <inheritdoc />
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The window is placed again after every size change, so a size change while open
            // moves it back to the computed centre.
            UpdateWindowLocation(WindowPlacementIgnoresShadow);
        }
        /// @endcond
    }
}
