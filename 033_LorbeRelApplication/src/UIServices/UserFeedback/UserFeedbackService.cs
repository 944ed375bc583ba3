/*
 * One shared BugReportContainerViewModel hosts the dialog. Show reuses it by focusing it when it
 * is already active. Otherwise Show records a preselected issue type, asks the help desk whether
 * an issue may be sent and configures the container for the chosen screen. It then publishes an
 * analytics event, activates the screen inside the container and only then shows the popup. Both
 * incoming messages open the dialog with default options.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.BugReport;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using static LorbeRel.Application.Extensions.CaliburnExtensions;

namespace LorbeRel.Application.UIServices.UserFeedback;

/// <summary>
/// Opens the report dialog with either the problem form or the already-sent warning, depending on
/// whether the help desk accepts another issue; a ShowFeedbackModal request (and the older
/// ShowFeedbackModalMessage, once this service is built) opens it too.
/// </summary>
public class UserFeedbackService : IUserFeedbackService, IUiEventHandler<ShowFeedbackModal>, Caliburn.Micro.IHandle<ShowFeedbackModalMessage>
{
    private readonly BugReportContainerViewModel _feedbackModalViewModel;
    private readonly IHelpDeskService _helpDeskService;
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly BugReportFormViewModel _bugReportViewModel;
    private readonly AlreadySentWarningViewModel _alreadySentWarningViewModel;

    public UserFeedbackService(
        BugReportContainerViewModel feedbackModalViewModel,
        AlreadySentWarningViewModel alreadySentWarningViewModel,
        BugReportFormViewModel bugReportViewModel,
        IHelpDeskService helpDeskService,
        IDialogService dialogService,
        IEventFacade eventFacade)
    {
        _feedbackModalViewModel = feedbackModalViewModel;
        _alreadySentWarningViewModel = alreadySentWarningViewModel;
        _helpDeskService = helpDeskService;
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _bugReportViewModel = bugReportViewModel;
    }

    public async Task Show(BugReportDialogOptions dialogOptions)
    {
        // An open dialog is brought forward rather than opened twice, and the passed options are
        // ignored in that case.
        if (_feedbackModalViewModel.IsActive)
        {
            _feedbackModalViewModel.Focus();
            return;
        }

        // The option's Type is matched to BugReportIssueTypes by name, ignoring case; a name with
        // no matching member leaves no preselection (null).
        _feedbackModalViewModel.PreselectedType = MapModalType(dialogOptions.Type.ToString());

        var canSendFeedback = await _helpDeskService.CanSendFeedback(FeedbackFormTypes.Issue);
        // Example: when CanSendFeedback returns false, AlreadySent is chosen, so the warning
        // screen replaces the report form.
        var type = canSendFeedback ? FeedbackFormTypes.Issue : FeedbackFormTypes.AlreadySent;

        var screenToShow = GetFeedbackScreen(type);
        // Published fire-and-forget, so opening the dialog does not wait on analytics.
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(
                UIAnalyticItemType.UCP,
                "report_a_problem"));
        // The screen is activated in the container before ShowPopup, so the popup opens on the
        // chosen screen.
        await _feedbackModalViewModel.ActivateItemAsync(screenToShow);
        await _dialogService.ShowPopup(_feedbackModalViewModel);
    }

    public Task Handle(ShowFeedbackModal message, CancellationToken cancellationToken) => Show(new BugReportDialogOptions());

    public Task HandleAsync(ShowFeedbackModalMessage message, CancellationToken cancellationToken) => Show(new BugReportDialogOptions());

    private static BugReportIssueTypes? MapModalType(string dialogOptionsType) => System.Enum.TryParse<BugReportIssueTypes>(dialogOptionsType, true, out var modalType) ? modalType : null;

    private BaseBugReportViewModel GetFeedbackScreen(FeedbackFormTypes type)
    {
        if (type == FeedbackFormTypes.AlreadySent)
        {
            SetupFeedbackModalForAlreadySentView();
            return _alreadySentWarningViewModel;
        }

        SetupFeedbackModalForReportAProblemView();
        return _bugReportViewModel;
    }

    /// <summary>
    /// The warning offers a single Close action: the secondary button is hidden, the popup uses the
    /// smaller size and any sending state is cleared.
    /// </summary>
    private void SetupFeedbackModalForAlreadySentView()
    {
        _feedbackModalViewModel.IsSending = false;
        _feedbackModalViewModel.IsLarge = false;
        _feedbackModalViewModel.ShowErrorInfoBar = false;
        _feedbackModalViewModel.Message = "Close";
        _feedbackModalViewModel.Text = TranslationKeys.AlreadySentWarning.GetEnumValue();
        _feedbackModalViewModel.IsSecondaryButtonVisible = false;
    }

    /// <summary>
    /// Turns the container into the report form, with Send and a visible secondary button; the
    /// Message labels are literal text, while Text comes from translation keys.
    /// </summary>
    private void SetupFeedbackModalForReportAProblemView()
    {
        _feedbackModalViewModel.ShowErrorInfoBar = false;
        _feedbackModalViewModel.Message = "Send";
        _feedbackModalViewModel.IsSecondaryButtonVisible = true;
        _feedbackModalViewModel.Text = TranslationKeys.BusyFeedbackReport.GetEnumValue();
    }
}
