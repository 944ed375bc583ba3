/*
 * Drives the bug-report modal. The user picks an issue type, describes the problem, can add
 * reproduction details, toggles diagnostics and the app list, and attaches screenshots through a
 * conducted SceenshotAttachmentViewModel. Setters revalidate as the user edits, so IsValid, and
 * through it IsValidChangedMessage, tracks whether the form can be sent. Send validates again,
 * builds BugReportArgs, publishes OpenSendingLogsMessage and hands the report to the help-desk
 * service. The result returns through the service's FeedbackSent event, which resets the busy
 * flags and publishes the sent or error message; an exception during Send publishes the error
 * message directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class BugReportViewModel : BaseFeedbackScreen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IHelpDeskService _helpDeskService;
        private readonly ICrashReporting _crashReporter;

        private BugReportIssueTypes? _issueType;
        private string _problemInputValue;
        private string _errorIssueType;
        private string _errorProblemInputValue;
        private bool _isSending;
        private bool _sendDiagnosticsLogs = true;
        private bool _includeInstalledApps = true;
        private bool _isAddAppListEnabled = true;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public SceenshotAttachmentViewModel ScreenShotControl { get; set; }

        public BugReportViewModel(IHelpDeskService helpDeskService, IEventFacade eventFacade, ICrashReporting crashReporter, SceenshotAttachmentViewModel screenShotControl) : base(eventFacade)
        {
            ScreenShotControl = screenShotControl;
            // ConductWith links the screenshot view-model's lifecycle to this screen. Its
            // OnActivateAsync, which refreshes add-button visibility, runs whenever this screen
            // activates.
            ScreenShotControl.ConductWith(this);
            _helpDeskService = helpDeskService;
            _eventFacade = eventFacade;
            _crashReporter = crashReporter;
            // The boolean carried by the service event decides which result message FeedbackSent
            // publishes.
            _helpDeskService.FeedbackSent += (sender, success) => FeedbackSent(success);
            // Lists every enum value in declaration order for the picker. IssueType itself starts
            // null, so nothing is preselected and validation fails until the user chooses.
            IssueTypes = new ObservableCollection<BugReportIssueTypes>(Enum.GetValues(typeof(BugReportIssueTypes)).Cast<BugReportIssueTypes>().ToList());
        }

        public BugReportIssueTypes? IssueType
        {
            get => _issueType;
            set
            {
                Set(ref _issueType, value);
                // Validation runs before ErrorIssueType is cleared, so the issue-type message set
                // by ValidateInputs is wiped at once. The problem-text message it sets stays, so
                // picking a type while the description is blank shows only the description error.
                IsValid = ValidateInputs();
                ErrorIssueType = string.Empty;
            }
        }

        public ObservableCollection<BugReportIssueTypes> IssueTypes { get; }

        public bool IsSending
        {
            get => _isSending;
            set => Set(ref _isSending, value);
        }

        public bool IsAddAppListEnabled
        {
            get => _isAddAppListEnabled;
            set => Set(ref _isAddAppListEnabled, value);
        }

        public string ProblemInputValue
        {
            get => _problemInputValue;
            set
            {
                Set(ref _problemInputValue, value);
                ErrorProblemInputValue = string.Empty;
                // Clearing the error above has no lasting effect because ValidateInputs rebuilds
                // both error strings. For example, typing text while no issue type is picked shows
                // the issue-type error.
                IsValid = ValidateInputs();
            }
        }

        public string ErrorIssueType
        {
            get => _errorIssueType;
            set => Set(ref _errorIssueType, value);
        }

        public string ErrorProblemInputValue
        {
            get => _errorProblemInputValue;
            set => Set(ref _errorProblemInputValue, value);
        }

        public string HowToReproduceInputValue { get; set; }

        public string WhatShouldHappenInputValue { get; set; }

        public bool SendDiagnosticsLogs
        {
            get => _sendDiagnosticsLogs;
            set
            {
                // Turning diagnostics off disables and unticks the installed-apps option. Turning
                // diagnostics back on re-enables the option but leaves it unticked.
                _sendDiagnosticsLogs = value;
                IsAddAppListEnabled = value;
                if (!_sendDiagnosticsLogs)
                {
                    IncludeInstalledApps = false;
                }

                // The field is assigned directly, so notification is raised even when the value is
                // unchanged.
                NotifyOfPropertyChange(nameof(SendDiagnosticsLogs));
            }
        }

        public bool IncludeInstalledApps
        {
            get => _includeInstalledApps;
            set
            {
                _includeInstalledApps = value;
                NotifyOfPropertyChange(nameof(IncludeInstalledApps));
            }
        }

        public async void Send()
        {
            // The busy flags are raised before validation and lowered again on each early return.
            // On a successful hand-off they stay raised until FeedbackSent resets them.
            IsSending = true;
            ScreenShotControl.IsSending = true;
            IsAddAppListEnabled = false;

            try
            {
                if (!ValidateInputs())
                {
                    IsSending = false;
                    ScreenShotControl.IsSending = false;
                    // Restores the app-list toggle to match the diagnostics choice, the same link
                    // that the SendDiagnosticsLogs setter keeps.
                    IsAddAppListEnabled = SendDiagnosticsLogs;
                    return;
                }

                // Any screenshot over the size limit blocks sending without setting an error
                // string.
                if (!ValidateScreenshots())
                {
                    IsSending = false;
                    ScreenShotControl.IsSending = false;
                    IsAddAppListEnabled = SendDiagnosticsLogs;
                    return;
                }

                // ProblemInputValue passed validation as non-blank, so it is non-null when
                // trimmed. The optional fields become empty strings when they are null.
                var args = new BugReportArgs()
                {
                    IssueType = IssueType,
                    ProblemInputValue = ProblemInputValue.Trim(),
                    HowToReproduceInputValue = HowToReproduceInputValue?.Trim() ?? string.Empty,
                    WhatShouldHappenInputValue = WhatShouldHappenInputValue?.Trim() ?? string.Empty,
                    SendDiagnosticsLogs = SendDiagnosticsLogs,
                    IncludeInstalledApps = IncludeInstalledApps
                };

                // Published before the attachments are collected and the report is handed to the
                // service.
                await _eventFacade.PublishOnUIThreadAsync(new OpenSendingLogsMessage());

                // Each screenshot becomes an image attachment. Every screenshot has already passed
                // the size check above.
                foreach (var screenshot in ScreenShotControl.Screenshots)
                {
                    args.Attachments.Add(new Attachment(screenshot.Name, screenshot.Path, AttachmentTypes.Image));
                }

                // Returning from this call does not reset IsSending; FeedbackSent does that.
                await _helpDeskService.SendBugReport(args);
            }
            catch (Exception ex)
            {
                // Clears the local busy flag, re-enables the app-list toggle, logs the message,
                // forwards the exception to crash reporting and shows the error view.
                IsSending = false;
                IsAddAppListEnabled = true;
                _log.Error("Bug report sending failed: " + ex.Message);
                _crashReporter.SendException(ex, true, true);
                await _eventFacade.PublishOnUIThreadAsync(new OpenFeedbackErrorMessage());
            }
        }

        public void Cancel()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackModalMessage());
        }

        /// <summary>
        /// Recomputes both error strings from scratch. Each string starts empty and gets text only
        /// when its field fails, so a passing field always ends with no error.
        /// </summary>
        private bool ValidateInputs()
        {
            var isValid = true;

            ErrorIssueType = string.Empty;
            ErrorProblemInputValue = string.Empty;

            if (!IssueType.HasValue)
            {
                ErrorIssueType = TranslationKeys.UserFeedbackInvalidIssueType.GetValue();
                isValid = false;
            }

            if (ProblemInputValue.IsNullOrWhiteSpace())
            {
                ErrorProblemInputValue = TranslationKeys.UserFeedbackInvalidIssueType.GetValue();
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Returns true when there are no screenshots, because All over an empty sequence is true.
        /// </summary>
        private bool ValidateScreenshots()
        {
            return ScreenShotControl.Screenshots.All(x => x.IsCorrectSize);
        }

        /// <summary>
        /// Sets IsValid to true after every send attempt, whatever the outcome. The result messages
        /// are published without being awaited.
        /// </summary>
        private void FeedbackSent(bool success)
        {
            IsSending = false;
            IsValid = true;
            ScreenShotControl.IsSending = false;
            if (success)
            {
                _eventFacade.PublishOnUIThreadAsync(new OpenFeedbackSentMessage());
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new OpenFeedbackErrorMessage());
            }
        }
    }
}
