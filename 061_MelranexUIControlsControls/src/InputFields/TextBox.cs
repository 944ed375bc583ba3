/*
 * Extends the WPF text box with optional search and clear buttons and delayed regex validation.
 * When the template is applied, named parts are looked up, and button clicks and the Return key
 * become bubbling SearchClicked and ClearClicked routed events. The current text is also validated
 * once at that point. Each later text change restarts a shared timer, and only when the timer
 * fires is the text matched against InputValidationPattern to set IsError. Unloading the control
 * clears its text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using Melranex.UI.Controls.Controls.Buttons;

namespace Melranex.UI.Controls.Controls.InputFields
{
    using Melranex.UI.Controls.Controls.Scrolling;
    using System.Windows.Input;

    public class TextBox : System.Windows.Controls.TextBox
    {
        #region Private Members
        /// <summary>
        /// Template elements are found by these exact names. A part with a different name, or one
        /// that is not an IconButton or ScrollViewer, is simply not wired up.
        /// </summary>
        private const string ClearButtonName = "ClearTextButton";
        private const string SearchButtonName = "SearchButtonName";
        private const string TextContainerName = "PART_ContentHost";

        private IconButton _searchButton;
        private IconButton _clearButton;
        /// <summary>
        /// Created on the first text change that has a pattern set, then reused to delay every
        /// later change.
        /// </summary>
        private DispatcherTimer _typingTimer;
        #endregion

        #region Events
        // Routed events
        public event RoutedEventHandler ClearClicked {
            add => AddHandler(ClearClickedEvent, value);
            remove => RemoveHandler(ClearClickedEvent, value);
        }
        public event RoutedEventHandler SearchClicked {
            add => AddHandler(SearchClickedEvent, value);
            remove => RemoveHandler(SearchClickedEvent, value);
        }
        #endregion

        #region Private Events
        /// <summary>
        /// Both events bubble, so a containing element can handle them as well as the control
        /// itself.
        /// </summary>
        private static readonly RoutedEvent ClearClickedEvent;
        private static readonly RoutedEvent SearchClickedEvent;
        #endregion

        #region Dependency Properties
        // Regex validation
        public static readonly DependencyProperty SuggestionProperty;
        public static readonly DependencyProperty IsSearchBoxProperty;
        public static readonly DependencyProperty IsErrorProperty;
        public static readonly DependencyProperty ToolTipTextProperty;
        public static readonly DependencyProperty ErrorMessageProperty;
        public static readonly DependencyProperty ShowMessageIfErrorProperty;
        public static readonly DependencyProperty InputValidationPatternProperty;
        #endregion

        #region Private Constructor
        // Routed event
        static TextBox()
        {
            ClearClickedEvent = EventManager.RegisterRoutedEvent("ClearClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBox));
            SearchClickedEvent = EventManager.RegisterRoutedEvent("SearchClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBox));

            // Regex validation
            SuggestionProperty = DependencyProperty.Register("Suggestion", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));
            // Defaults are no search box, no error, a fallback ErrorMessage of Unknown error,
            // ShowMessageIfError true, and no tooltip text or validation pattern.
            IsSearchBoxProperty = DependencyProperty.Register("IsSearchBox", typeof(bool), typeof(TextBox), new PropertyMetadata(false));
            IsErrorProperty = DependencyProperty.Register("IsError", typeof(bool), typeof(TextBox), new PropertyMetadata(false));
            ToolTipTextProperty = DependencyProperty.Register("ToolTipText", typeof(string), typeof(TextBox), new PropertyMetadata(null));
            ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(TextBox), new PropertyMetadata("Unknown error"));
            ShowMessageIfErrorProperty = DependencyProperty.Register("ShowMessageIfError", typeof(bool), typeof(TextBox), new PropertyMetadata(true));
            InputValidationPatternProperty = DependencyProperty.Register("InputValidationPattern", typeof(string), typeof(TextBox), new PropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
        }
        #endregion

        #region Public Properties
        #region Regex Validation
        public string InputValidationPattern {
            get => (string)GetValue(InputValidationPatternProperty);
            set => SetValue(InputValidationPatternProperty, value);
        }
        public bool ShowMessageIfError {
            get => (bool)GetValue(ShowMessageIfErrorProperty);
            set => SetValue(ShowMessageIfErrorProperty, value);
        }
        public string ErrorMessage {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }
        /// <summary>
        /// Set by RunRegexValidation. While no pattern is set, it keeps whatever value it was last
        /// given.
        /// </summary>
        public bool IsError {
            get => (bool)GetValue(IsErrorProperty);
            set => SetValue(IsErrorProperty, value);
        }
        public string ToolTipText {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }
        #endregion

        public string Suggestion {
            get => (string)GetValue(SuggestionProperty);
            set => SetValue(SuggestionProperty, value);
        }
        public bool IsSearchBox {
            get => (bool)GetValue(IsSearchBoxProperty);
            set => SetValue(IsSearchBoxProperty, value);
        }
        #endregion

        #region Constructor
        public TextBox()
        {
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Erasing the text raises TextChanged, so if a pattern is set, a validation pass is
            // still scheduled after unloading.
            Clear();
        }
        #endregion

        #region Public Methods
        public override void OnApplyTemplate()
        {
            _searchButton = Template.FindName(SearchButtonName, this) as IconButton;
            _clearButton = Template.FindName(ClearButtonName, this) as IconButton;

            // Event
            TextChanged += (sender, args) => HandleTextChanged();

            var textBox = Template.FindName(TextContainerName, this) as ScrollViewer;

            if (textBox != null)
            {
                // Return key handling is attached to the content host, so it only exists when the
                // template provides PART_ContentHost as a ScrollViewer.
                HandleKeyDown(textBox);
            }

            // Search button event
            if (_searchButton != null)
            {
                _searchButton.Click += (sender, args) => RaiseEvent(new RoutedEventArgs(SearchClickedEvent));
            }

            // Clear button event
            if (_clearButton != null)
            {
                _clearButton.Click += (sender, args) =>
                {
                    // The text is cleared before the event is raised, so ClearClicked handlers
                    // already see an empty box.
                    Clear();
                    RaiseEvent(new RoutedEventArgs(ClearClickedEvent));
                };
            }

            // Validates the initial text at once, without waiting for the typing delay.
            RunRegexValidation();

            base.OnApplyTemplate();
        }
        #endregion

        #region Private Methods

        private void HandleTextChanged()
        {
            // Without a pattern, no timer is created and IsError is left as it is.
            if (string.IsNullOrWhiteSpace(InputValidationPattern))
            {
                return;
            }

            if (_typingTimer == null)
            {
                _typingTimer = new DispatcherTimer();
                _typingTimer.Interval = TimeSpan.FromMilliseconds(300);
                _typingTimer.Tick += ValidateInput;
            }

            // Stopping before starting restarts the 300 ms countdown. If characters arrive 100 ms
            // apart, validation runs once, 300 ms after the last one.
            _typingTimer.Stop();
            _typingTimer.Start();
        }

        private void HandleKeyDown(ScrollViewer textBox)
        {
            textBox.KeyDown += (sender, args) =>
            {
                // A Return pressed while either button has focus is ignored here, so this handler
                // does not also raise SearchClicked for it.
                if ((_searchButton != null && _searchButton.IsFocused) || (_clearButton != null && _clearButton.IsFocused))
                {
                    return;
                }
                // Only search boxes turn Return into SearchClicked. In other boxes the key is not
                // handled here.
                if (args.Key == Key.Return && IsSearchBox)
                {
                    RaiseEvent(new RoutedEventArgs(SearchClickedEvent));
                }
            };
        }
        private void ValidateInput(object sender, EventArgs e)
        {
            if (sender is not DispatcherTimer timer)
            {
                return;
            }

            // Stopping the timer makes each burst of typing produce exactly one validation instead
            // of one every 300 ms.
            timer.Stop();

            RunRegexValidation();
        }
        private void RunRegexValidation()
        {
            // Validation
            if (!string.IsNullOrWhiteSpace(InputValidationPattern))
            {
                // Regex.IsMatch succeeds on a match anywhere in the text, so the pattern \d
                // accepts a1 and clears IsError unless it is anchored with ^ and $.
                IsError = !Regex.IsMatch(Text, InputValidationPattern);
            }
        }
        #endregion
    }
}
