/*
 * Hosts one bug-report screen at a time (the report form, the sent confirmation or the
 * already-sent warning) and drives the dialog's shared accent button, error bar and caption around
 * it. On activation it sets the caption for the current screen and, on the form, pushes the
 * preselected issue type and resets the button state. Send hands the work to the form view model.
 * The UI-event handlers then track sending, show the error bar on failure, and on success swap in
 * the confirmation screen. Changes to validity or to the diagnostics checkbox recompute
 * AccentButtonEnabled from the active item's IsValid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.BugReport;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.BugReport;

public class BugReportContainerViewModel
    : Conductor<BaseBugReportViewModel>.Collection.OneActive,
        IUiEventHandler<CloseFeedbackModal>,
        IUiEventHandler<BugReportSendingStarted>,
        IUiEventHandler<OpenFeedbackSent>,
        IUiEventHandler<BugReportSendingFailed>,
        IUiEventHandler<IsValidChanged>
{
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly AlreadySentWarningViewModel _alreadySentWarningViewModel;
    private readonly ILogger<BugReportContainerViewModel> _log;
    /// <summary>
    /// Not readonly because Send overwrites it with the cast active item, and the later DisplayName
    /// comparisons use whichever instance was stored last.
    /// </summary>
    private BugReportFormViewModel _bugReportFormViewModel;
    private readonly ReportSentSuccessfullyViewModel _feedbackSentViewModel;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBugReportManager _bugReportManager;

    public BugReportContainerViewModel(
        BugReportFormViewModel bugReportFormViewModel,
        ReportSentSuccessfullyViewModel feedbackSentViewModel,
        ILogger<BugReportContainerViewModel> log,
        IMessageBoxesHandler messageBoxesHandler,
        AlreadySentWarningViewModel alreadySentWarningViewModel,
        ITranslationProvider translationProvider,
        IBugReportManager bugReportManager)
    {
        _messageBoxesHandler = messageBoxesHandler;
        _alreadySentWarningViewModel = alreadySentWarningViewModel;
        _translationProvider = translationProvider;
        _bugReportManager = bugReportManager;
        _log = log;
        _bugReportFormViewModel = bugReportFormViewModel;
        _feedbackSentViewModel = feedbackSentViewModel;

        // Listening to its own notifications lets a change of IsDiagnosticsChecked recompute the
        // button and log a journey event; see OnPropertyChanged.
        PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// IsLarge, IsSecondaryButtonVisible, SizeToContent and PreselectedType are plain
    /// auto-properties and raise no change notification, unlike the properties that go through Set.
    /// </summary>
    public bool IsLarge { get; set; }
    /// <summary>
    /// Determines if diagnostics checkbox should be checked in Bug report form.
    /// </summary>
    public bool IsDiagnosticsChecked { get => _isDiagnosticsChecked; set => Set(ref _isDiagnosticsChecked, value); }
    public bool IsSecondaryButtonVisible { get; set; } = true;
    public bool IsSending { get => _isSending; set => Set(ref _isSending, value); }
    private bool _accentButtonEnabled = true;
    private bool _isDiagnosticsChecked;
    private bool _isSending;
    private string? _text;
    private bool _showErrorInfoBar;
    /// <summary>
    /// Starts as "Send" for the form; the OpenFeedbackSent handler switches it to "Close".
    /// </summary>
    private string _message = "Send";
    /// <summary>
    /// The Send button's state: raises its change, so the view refuses a blank description.
    /// </summary>
    public bool AccentButtonEnabled { get => _accentButtonEnabled; set => Set(ref _accentButtonEnabled, value); }
    /// <summary>
    /// Not notified on its own; views see it only through AccentButtonEnabled, which
    /// UpdateConfirmButtonState copies from it. With no active item it is false.
    /// </summary>
    public bool IsValid => ActiveItem?.IsValid ?? false; //ActiveItem = current screen
    public string? Text { get => _text; set => Set(ref _text, value); }
    public bool ShowErrorInfoBar { get => _showErrorInfoBar; set => Set(ref _showErrorInfoBar, value); }
    public SizeToContent SizeToContent { get; set; }
    public BugReportIssueTypes? PreselectedType { get; set; }
    /// <summary>
    /// The name of the action the accent button runs (Send on the form, Close on the sent and already-sent
    /// screens); Text is its caption.
    /// </summary>
    public string Message { get => _message; set => Set(ref _message, value); }

    public async Task Close()
    {
        // Screens are told apart only by comparing DisplayName with the injected screen view
        // models.
        var feedbackFormIsVisible =
            ActiveItem.DisplayName == _bugReportFormViewModel.DisplayName;

        if (feedbackFormIsVisible)
        {
            // The flag flips to false only when the user confirms the discard; Keep Editing leaves
            // it true and Close returns without closing.
            feedbackFormIsVisible = !await DiscardFormConfirmed();
        }

        if (feedbackFormIsVisible)
        {
            return;
        }

        // Cleared so a later opening of the form starts without a preselected issue type.
        PreselectedType = null;
        SendCloseUserJourneyEvents();

        await TryCloseAsync();
    }

    public Task OpenPrivacyPolicy()
    {
        // The manager's task goes to SafeIgnore instead of being awaited, so this method returns
        // an already completed task at once.
        _bugReportManager.OpenPrivacyPolicy().SafeIgnore();
        return Task.CompletedTask;
    }

    private void SendCloseUserJourneyEvents()
    {
        // A screen matching none of the three arms yields an empty event name, which is still
        // passed to the logger.
        var uj = ActiveItem.DisplayName switch
        {
            var x when x == _bugReportFormViewModel.DisplayName => "FeedbackFormDiscardClicked",
            var x when x == _feedbackSentViewModel.DisplayName => "CloseSentSuccessfullyPopup",
            var x when x == _alreadySentWarningViewModel.DisplayName => "CloseAlreadySentPopup",
            _ => string.Empty,
        };

        _log.LogUserJourneyEvent(uj);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // IsLarge is set to true only on the form; on other screens it keeps its earlier value.
        SizeToContent = SizeToContent.Height;
        if (ActiveItem.DisplayName == _bugReportFormViewModel.DisplayName)
        {
            IsLarge = true;
            Text = TranslationKeys.BugReportText.GetEnumValue();
        }
        else
        {
            Text = TranslationKeys.CloseButtonClose.GetEnumValue();
        }

        // Runs before base.OnActivateAsync, so the form's preselected type and the button state
        // are set before the conductor activates its item.
        PrepareBugReportScreen();
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task OnClose()
    {
        // Unlike Close, this closes the active item and then the container without asking for
        // discard confirmation.
        await DeactivateItemAsync(ActiveItem, true);
        await OnDeactivateAsync(true, CancellationToken.None);
    }

    public async Task Handle(CloseFeedbackModal message, CancellationToken cancellationToken)
    {
        // The error bar is hidden even when the user then cancels the discard.
        ShowErrorInfoBar = false;
        _log.LogInformation("Closing {ActiveItemName}", ActiveItem.DisplayName);
        await Close();
    }

    public Task Handle(BugReportSendingStarted message, CancellationToken cancellationToken = default)
    {
        // Besides the view's busy state, this makes PrepareBugReportScreen skip its reset if the
        // container is reactivated during a send.
        IsSending = true;
        return Task.CompletedTask;
    }

    public async Task Handle(OpenFeedbackSent message, CancellationToken cancellationToken)
    {
        // The form is closed first, the shared chrome is then set to the confirmation layout, and
        // only then is the confirmation screen activated.
        await DeactivateItemAsync(ActiveItem, true, cancellationToken);
        Message = "Close";
        ShowErrorInfoBar = false;
        Text = TranslationKeys.CloseButtonClose.GetEnumValue();
        IsLarge = false;
        IsSending = false;
        IsSecondaryButtonVisible = false;
        // On the confirmation screen the Close button is enabled whatever the validity of the
        // closed form.
        AccentButtonEnabled = true;
        await ActivateItemAsync(_feedbackSentViewModel, cancellationToken);
    }

    public Task Handle(BugReportSendingFailed message, CancellationToken cancellationToken)
    {
        // The form stays active. A later Send hides the error bar again.
        IsSending = false;
        ShowErrorInfoBar = true;

        return Task.CompletedTask;
    }

    public async Task Send()
    {
        // Precondition: the active item must be a BugReportFormViewModel, because the cast throws
        // otherwise.
        _bugReportFormViewModel = (BugReportFormViewModel)ActiveItem;
        ShowErrorInfoBar = false;
        await _bugReportFormViewModel.Send(IsDiagnosticsChecked);
    }

    public Task Handle(IsValidChanged message, CancellationToken cancellationToken)
    {
        UpdateConfirmButtonState();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Example: the form reports IsValid false, so IsValid is false and the button is disabled;
    /// with no active item it is also false.
    /// </summary>
    private void UpdateConfirmButtonState() => AccentButtonEnabled = IsValid;

    [MethodImpl(MethodImplOptions.NoInlining)]//Let JIT build the method outside of OnActivate hot path for faster displaying of the view
    private void PrepareBugReportScreen()
    {
        var isReportFormScreen = ActiveItem.DisplayName == _bugReportFormViewModel.DisplayName;
        // The form's reset happens only on the form screen and only when no send is in progress.
        if (!isReportFormScreen || IsSending)
        {
            return;
        }

        _bugReportFormViewModel.PreselectedType = PreselectedType;
        // Order matters here. Setting IsDiagnosticsChecked raises PropertyChanged, and
        // OnPropertyChanged sets AccentButtonEnabled from IsValid. The next line then forces it
        // back to false, so it must stay after this one.
        IsDiagnosticsChecked = true;
        AccentButtonEnabled = false;
    }

    private void HandleIncludeDiagnosticsUjEvents(bool value)
    {
        // The toggle is logged only when UserInteractionChecker.IsUiClick accepts the name of
        // PrepareBugReportScreen; otherwise nothing is recorded.
        if (!UserInteractionChecker.IsUiClick(nameof(PrepareBugReportScreen)))
        {
            return;
        }

        _log.LogUserJourneyEvent(
            value
                ? "IncludeDiagnosticsToggledOn"
                : "IncludeDiagnosticsToggledOff");
    }

    private async Task<bool> DiscardFormConfirmed()
    {
        var discardFormConfirmed = await _messageBoxesHandler.ShowYesCancelDialog(
            TranslationKeys.BugReportDiscardTitle.GetEnumValue(),
            TranslationKeys.BugReportDiscardText.GetEnumValue(),
            TranslationKeys.GlobalDiscard.GetEnumValue(),
            TranslationKeys.GlobalKeepEditing.GetEnumValue());

        // A null dialog result counts as not confirmed, so Close keeps the form open.
        return discardFormConfirmed ?? false;
    }

    private void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Caliburn's Set raises no notification when the value is unchanged, so setting true
            // while it is already true skips this branch. All other property names are ignored.
            case nameof(IsDiagnosticsChecked):
                UpdateConfirmButtonState();
                HandleIncludeDiagnosticsUjEvents(IsDiagnosticsChecked);
                break;
        }
    }
}
