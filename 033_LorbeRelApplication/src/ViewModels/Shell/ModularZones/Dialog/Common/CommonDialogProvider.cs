/*
 * Routes dialog requests to the dialog service or the user feedback service. It also reacts to
 * account-status events by building the matching options and sending them through the same Show
 * path. Never-subscribed and not-subscribed options become modal view models that receive the
 * event facade and the options' reference, and the not-subscribed one also gets the email. Bug
 * report options go to the feedback service. Any other options type is logged and shows no dialog.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.UIServices.UserFeedback;
using LorbeRel.Application.ViewModels.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.Communication.InProcess;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog.Common;

/// <summary>
/// Turns a dialog options object into the matching modal or form, chosen by the options' runtime
/// type. The expired-membership observer's never-subscribed and expired findings show their modals.
/// </summary>
internal class CommonDialogProvider : ICommonDialogProvider,
    IEventHandler<NeverSubscribedAccountDetected>,
    IEventHandler<ExpiredAccountDetected>
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly IUserFeedbackService _userFeedbackService;
    private readonly ILogger<CommonDialogProvider> _logger;
    private readonly ICurrentUser _currentUser;

    public CommonDialogProvider(
        IDialogService dialogService,
        IEventFacade eventFacade,
        IUserFeedbackService userFeedbackService,
        ILogger<CommonDialogProvider> logger,
        ICurrentUser currentUser)
    {
        _currentUser = currentUser;
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _userFeedbackService = userFeedbackService;
        _logger = logger;
    }

    public Task Show(ICommonDialogOptions dialogOptions)
    {
        // Matching is by runtime type, and callers get back whichever task the chosen service
        // returns.
        return dialogOptions switch
        {
            NeverSubscribedDialogOptions neverSubscribedDialogOptions =>
                _dialogService.ShowModal(new NeverSubscribedUserViewModel(
                        _eventFacade,
                        neverSubscribedDialogOptions.FromReference)),
            NotSubscribedDialogOptions notSubscribedDialogOptions =>
                _dialogService.ShowModal(new NotSubscribedUserViewModel(
                        _eventFacade,
                        notSubscribedDialogOptions.FromReference,
                        notSubscribedDialogOptions.Email)
                ),
            BugReportDialogOptions bugReportDialogOptions =>
                _userFeedbackService.Show(bugReportDialogOptions),
            _ => LogAndShowNothing(dialogOptions)
        };
    }

    public Task Handle(NeverSubscribedAccountDetected @event, CancellationToken cancellationToken)
        => Show(new NeverSubscribedDialogOptions());

    /// <summary>
    /// Fills the not-subscribed modal with the signed-in user's email, read when the event is
    /// handled. No reference is set, so FromReference keeps its default.
    /// </summary>
    public Task Handle(ExpiredAccountDetected @event, CancellationToken cancellationToken)
        => Show(new NotSubscribedDialogOptions { Email = _currentUser.User.Email });

    private Task LogAndShowNothing(ICommonDialogOptions dialogOptions)
    {
        _logger.LogWarning(
            "Could not show a dialog for '{Type}'",
            dialogOptions.GetType().Name);
        // Returning a completed task lets an unsupported options type end quietly instead of
        // failing the caller.
        return Task.CompletedTask;
    }
}
