/*
 * A settings row control that shows a title, a description and an optional action button through
 * its default template. Its properties are plain dependency properties for that template to bind.
 * Its only behavior is that a template part named Action, when it is a Button, has its Click
 * forwarded to the ActionClicked event, so listeners get the button as sender rather than this
 * control.
 */
namespace ObteMex.Input
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class SettingsItemWithAction : UserControl
    {
        #region Dependency props
        public static readonly DependencyProperty ActionTextProperty =
                DependencyProperty.Register("ActionText", typeof(string), typeof(SettingsItemWithAction));

        public static readonly DependencyProperty ShowActionProperty =
                DependencyProperty.Register("ShowAction", typeof(bool), typeof(SettingsItemWithAction));

        public static readonly DependencyProperty DescriptionProperty =
                DependencyProperty.Register("Description", typeof(string), typeof(SettingsItemWithAction));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(SettingsItemWithAction));

        /// <summary>
        /// Defaults to 0, and this class never reads it, so the template decides how that value is
        /// used.
        /// </summary>
        public static readonly DependencyProperty TitleFontSizeProperty =
            DependencyProperty.Register("TitleFontSize", typeof(double), typeof(SettingsItemWithAction), new PropertyMetadata(0d));

        /// <summary>
        /// Defaults to an empty string, unlike the other string properties here, which are
        /// registered without metadata and default to null.
        /// </summary>
        public static readonly DependencyProperty ActionAutomationIdProperty =
                DependencyProperty.Register("ActionAutomationId", typeof(string), typeof(SettingsItemWithAction), new PropertyMetadata(string.Empty));
        #endregion

        static SettingsItemWithAction()
        {
            // Makes WPF use the default style keyed by this type, which supplies the template
            // searched for the Action part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsItemWithAction), new FrameworkPropertyMetadata(typeof(SettingsItemWithAction)));
        }

        #region Props
        public string ActionAutomationId
        {
            get => (string)GetValue(ActionAutomationIdProperty);
            set => SetValue(ActionAutomationIdProperty, value); 
        }

        public double TitleFontSize
        {
            get => (double)GetValue(TitleFontSizeProperty);
            set => SetValue(TitleFontSizeProperty, value);
        }
        #endregion

        public event EventHandler ActionClicked;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // When the template has no element named Action, or it is not a Button, no handler is
            // attached and ActionClicked is never raised.
            if (this.Template.FindName("Action", this) is Button action)
            {
                action.Click += Action;
            }
        }

        #region Text props

        public string ActionText
        {
            get => (string)GetValue(ActionTextProperty);
            set => SetValue(ActionTextProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
        #endregion

        #region Intent props
        public bool ShowAction
        {
            get => (bool)GetValue(ShowActionProperty);
            set => SetValue(ShowActionProperty, value);
        }
        /// <summary>
        /// Public and shaped like an EventHandler, so callers can also invoke it directly to raise
        /// ActionClicked, and the null-conditional call does nothing when there are no subscribers.
        /// </summary>
        public void Action(object sender, EventArgs args)
        {
            ActionClicked?.Invoke(sender, args);
        }
        #endregion

    }
}
