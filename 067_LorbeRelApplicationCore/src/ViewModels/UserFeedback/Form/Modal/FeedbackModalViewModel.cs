/*
 * Hosts the feedback modal as a conductor with one active feedback screen and reacts to messages
 * raised during sending. The active screen decides the layout on activation: the bug report screen
 * gives the large layout with the diagnostics warning, and any other screen gets the general
 * feedback warning. Send starts the bug report screen's send. The sending-logs, sent and error
 * messages then move the modal through its busy, success and error states. On success the sent
 * screen is swapped in and the button caption changes to "Close". IsValid mirrors the active
 * screen and is re-announced after every item activation and on each IsValidChangedMessage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal
{
    public class FeedbackModalViewModel : Conductor<BaseFeedbackScreen>.Collection.OneActive, 
        IHandle<CloseFeedbackModalMessage>, 
        IHandle<OpenSendingLogsMessage>,
        IHandle<OpenFeedbackSentMessage>,
        IHandle<OpenFeedbackErrorMessage>, 
        IHandle<IsValidChangedMessage>
    {
        /// <summary>
        /// Not readonly because Send reassigns it from the active item.
        /// </summary>
        private BugReportViewModel _bugReportViewModel;
        private readonly FeedbackSentViewModel _feedbackSentViewModel;
        private readonly IAnalyticsClient _analyticsClient;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private SizeToContent _sizeToContent;
        private bool _isSending;
        private string _message;
        private bool _showError;
        private bool _isLarge;
        private bool _isSecondaryButtonVisible = true;
        private string _text;

        public FeedbackModalViewModel(BugReportViewModel bugReportViewModel, FeedbackSentViewModel feedbackSentViewModel, IAnalyticsClient analyticsClient)
        {
            _bugReportViewModel = bugReportViewModel;
            _feedbackSentViewModel = feedbackSentViewModel;
            _analyticsClient = analyticsClient;
            // Primary button caption; it stays "Send" until the sent message switches it to
            // "Close".
            _message = "Send";
        }

        public bool IsLarge
        {
            get => _isLarge;
            set => Set(ref _isLarge, value);
        }

        public bool IsSecondaryButtonVisible
        {
            get => _isSecondaryButtonVisible;
            set => Set(ref _isSecondaryButtonVisible, value);
        }

        public bool IsSending
        {
            get => _isSending;
            set => Set(ref _isSending, value);
        }

        /// <summary>
        /// Reads ActiveItem directly, so an active item must exist whenever this is read; the
        /// active screen's own changes reach the view only through UpdateUI.
        /// </summary>
        public bool IsValid => ActiveItem.IsValid;

        public string Text
        {
            get => _text;
            set => Set(ref _text, value);
        }

        public bool ShowErrorInfoBar
        {
            get => _showError;
            set => Set(ref _showError, value);
        }

        public SizeToContent SizeToContent
        {
            get => _sizeToContent;
            set => Set(ref _sizeToContent, value);
        }

        public string Message
        {
            get => _message;
            set => Set(ref _message, value);
        }

        public async Task Close()
        {
            // The label is taken before deactivation because closing the active item replaces
            // ActiveItem, so the bug report check would fail afterwards. Closing from any other
            // screen leaves the label empty, and no analytics event is sent.
            var label = string.Empty;

            if (ActiveItem == _bugReportViewModel)
            {
                label = "816cpo988";
            }

            // The active screen is closed first, then the modal itself with TryCloseAsync.
            await DeactivateItemAsync(ActiveItem, true);

            if (!label.IsNullOrEmpty())
            {
                _analyticsClient.TriggerEvent(new AnalyticsParameters("801vxy305", string.Empty, label));
            }

            await TryCloseAsync();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Makes the window size itself to its content's height.
            SizeToContent = SizeToContent.Height;

            // Matches by DisplayName rather than by reference, so any screen with the bug report's
            // display name gets the large layout. IsLarge is not reset in the else branch; only
            // the sent handler sets it back to false.
            if (ActiveItem.DisplayName == _bugReportViewModel.DisplayName)
            {
                IsLarge = true;
                Text = TranslationKeys.SendingDiagnosticsWarning.GetValue();
            }
            else
            {
                Text = TranslationKeys.FeedbackWarning.GetValue();
            }

            await base.OnActivateAsync(cancellationToken);
        }

        public override async Task ActivateItemAsync(BaseFeedbackScreen item, CancellationToken cancellationToken = default)
        {
            await base.ActivateItemAsync(item, cancellationToken);
            // A newly activated screen can differ in validity, so IsValid is re-announced after
            // each activation.
            UpdateUI();
        }

        public async Task HandleAsync(CloseFeedbackModalMessage message, CancellationToken cancellationToken)
        {
            ShowErrorInfoBar = false;
            _log.Info($"Closing {ActiveItem.DisplayName}");
            await Close();
        }

        public async Task HandleAsync(OpenSendingLogsMessage message, CancellationToken cancellationToken = default)
        {
            // Only marks the modal busy; the sent and error handlers clear the flag again.
            IsSending = true;
        }

        public async Task HandleAsync(OpenFeedbackSentMessage message, CancellationToken cancellationToken)
        {
            // Order matters: the bug report screen is closed, the success layout is set (caption,
            // warning text, normal size, secondary button hidden), and then the sent screen is
            // activated through the override above, which also refreshes IsValid.
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
            Message = "Close";
            ShowErrorInfoBar = false;
            Text = TranslationKeys.FeedbackWarning.GetValue();
            IsLarge = false;
            IsSending = false;
            IsSecondaryButtonVisible = false;
            await ActivateItemAsync(_feedbackSentViewModel, cancellationToken);
        }

        public async Task HandleAsync(OpenFeedbackErrorMessage message, CancellationToken cancellationToken)
        {
            // Ends the busy state and shows the error bar but keeps the current screen active, so
            // Send can be called again.
            IsSending = false;
            ShowErrorInfoBar = true;
        }

        public void Send()
        {
            // The cast throws InvalidCastException unless the active screen is a
            // BugReportViewModel, so Send needs the bug report screen to be active.
            _bugReportViewModel = (BugReportViewModel)ActiveItem;
            ShowErrorInfoBar = false;
            _bugReportViewModel.Send();
        }

        /// <summary>
        /// Screens report validity changes through this message, and the handler only refreshes the
        /// IsValid binding.
        /// </summary>
        public Task HandleAsync(IsValidChangedMessage message, CancellationToken cancellationToken)
        {
            UpdateUI();
            return Task.CompletedTask;
        }

        private void UpdateUI()
        {
            NotifyOfPropertyChange(nameof(IsValid));
        }
    }
}
