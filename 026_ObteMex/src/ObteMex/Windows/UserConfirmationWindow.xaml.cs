/*
 * Code-behind for a confirmation dialog with OK, No and Cancel buttons, an optional header, an
 * optional "do not show again" checkbox and a message that can hold hyperlinks. The dependency
 * properties hold the button texts, the messages and the visibility flags the window exposes. The
 * click handlers record the choice in ConfirmationResult and DoNotShowChecked and then close the
 * window, so callers read those properties after it closes. AddHyperlink appends to the Message
 * element, which InitializeComponent creates, so it must be called on a constructed instance.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LorbeRel.Resources.Properties;

namespace ObteMex.Windows
{
    /// <summary>
    /// Interaction logic for UserConfirmationWindow.xaml
    /// </summary>
    public partial class UserConfirmationWindow : ChildWindow
    {
        public static readonly DependencyProperty HeaderMessageProperty = DependencyProperty.Register("HeaderMessage",
            typeof(string), typeof(UserConfirmationWindow), new PropertyMetadata(""));

        public static readonly DependencyProperty ShowHeaderMessageProperty = DependencyProperty.Register("ShowHeaderMessage",
            typeof(bool), typeof(UserConfirmationWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty ConfirmationMessageProperty = DependencyProperty.Register("ConfirmationMessage",
            typeof(string), typeof(UserConfirmationWindow), new PropertyMetadata(""));

        public static readonly DependencyProperty ShowNoButtonProperty = DependencyProperty.Register("ShowNoButton",
            typeof(bool), typeof(UserConfirmationWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowCancelButtonProperty = DependencyProperty.Register("ShowCancelButton",
            typeof(bool), typeof(UserConfirmationWindow), new PropertyMetadata(true));

        /// <summary>
        /// These defaults are read from Translations once, when the type is first initialized, so a
        /// later change in what Translations returns does not alter them; set OkButtonText,
        /// NoButtonText or CancelButtonText per instance instead.
        /// </summary>
        public static readonly DependencyProperty OkButtonTextProperty = DependencyProperty.Register("OkButtonText",
            typeof(string), typeof(UserConfirmationWindow), new PropertyMetadata(Translations.Ok));

        public static readonly DependencyProperty NoButtonTextProperty = DependencyProperty.Register("NoButtonText",
            typeof(string), typeof(UserConfirmationWindow), new PropertyMetadata(Translations.No));

        public static readonly DependencyProperty CancelButtonTextProperty = DependencyProperty.Register("CancelButtonText",
            typeof(string), typeof(UserConfirmationWindow), new PropertyMetadata(Translations.CancelText));

        public static readonly DependencyProperty ShowDoNotShowCheckboxProperty = DependencyProperty.Register("ShowDoNotShowCheckbox",
            typeof(bool), typeof(UserConfirmationWindow), new PropertyMetadata(false));

        public UserConfirmationWindow()
        {
            InitializeComponent();
        }

        public string OkButtonText
        {
            get { return (string)GetValue(OkButtonTextProperty); }
            set { SetValue(OkButtonTextProperty, value); }
        }

        public string NoButtonText
        {
            get { return (string)GetValue(NoButtonTextProperty); }
            set { SetValue(NoButtonTextProperty, value); }
        }

        public string CancelButtonText
        {
            get { return (string)GetValue(CancelButtonTextProperty); }
            set { SetValue(CancelButtonTextProperty, value); }
        }

        public bool ShowNoButton
        {
            get { return (bool)GetValue(ShowNoButtonProperty); }
            set { SetValue(ShowNoButtonProperty, value); }
        }

        public bool ShowCancelButton
        {
            get { return (bool)GetValue(ShowCancelButtonProperty); }
            set { SetValue(ShowCancelButtonProperty, value); }
        }

        public string HeaderMessage
        {
            get { return (string)GetValue(HeaderMessageProperty); }
            set { SetValue(HeaderMessageProperty, value); }
        }

        public bool ShowHeaderMessage
        {
            get { return (bool)GetValue(ShowHeaderMessageProperty); }
            set { SetValue(ShowHeaderMessageProperty, value); }
        }

        public string ConfirmationMessage
        {
            get { return (string)GetValue(ConfirmationMessageProperty); }
            set { SetValue(ConfirmationMessageProperty, value); }
        }

        public bool ShowDoNotShowCheckbox
        {
            get { return (bool)GetValue(ShowDoNotShowCheckboxProperty); }
            set { SetValue(ShowDoNotShowCheckboxProperty, value); }
        }

        /// <summary>
        /// This holds a three-state outcome: true for OK, false for No, null for Cancel. It also
        /// stays null when the window closes without any button being pressed, so null cannot tell
        /// Cancel from that case.
        /// </summary>
        public bool? ConfirmationResult { get; private set; }

        /// <summary>
        /// Holds the checkbox state as of its last click; it is false if the checkbox was never
        /// clicked.
        /// </summary>
        public bool DoNotShowChecked { get; private set; }

        private void OnOkButtonClick(object sender, RoutedEventArgs e)
        {
            ConfirmationResult = true;
            Close();
        }

        private void OnNoButtonClick(object sender, RoutedEventArgs e)
        {
            ConfirmationResult = false;
            // DialogResult is false for both No and Cancel, so only ConfirmationResult separates
            // them.
            DialogResult = false;
            Close();
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            ConfirmationResult = null;
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Appends the link and then textAfterHyperlink after whatever the Message element already
        /// holds, so repeated calls build one run of text: AddHyperlink("here", uri, " for
        /// details.") adds a link reading "here" followed by " for details.".
        /// </summary>
        public void AddHyperlink(string content, string link, string textAfterHyperlink = "")
        {
            Hyperlink linkObj = new Hyperlink();
            linkObj.Inlines.Add(content);
            // new Uri(link) needs an absolute URI and throws for a relative or malformed string
            // before anything is added to Message.
            linkObj.NavigateUri = new Uri(link);

            linkObj.RequestNavigate += HyperlinkRequestNavigate;

            Message.Inlines.Add(linkObj);
            Message.Inlines.Add(textAfterHyperlink);
        }

        private void HyperlinkRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to Process.Start; marking the event handled stops it from
            // routing further up the element tree.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void OnDoNotShowAgainClick(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            if (checkBox != null)
            {
                // GetValueOrDefault maps an indeterminate (null) checkbox to false; a sender that
                // is not a CheckBox leaves the value unchanged.
                DoNotShowChecked = checkBox.IsChecked.GetValueOrDefault();
            }
        }
    }
}
