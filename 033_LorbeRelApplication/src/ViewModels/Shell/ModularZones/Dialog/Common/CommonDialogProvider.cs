using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.UIServices.UserFeedback;
using LorbeRel.Application.ViewModels.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.Communication.InProcess;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog.Common;

/// <summary>
/// Turns a dialog options object into the matching modal or form, chosen by the options' runtime
/// type.
/// </summary>
internal class CommonDialogProvider : ICommonDialogProvider
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly IUserFeedbackService _userFeedbackService;
    private readonly ILogger<CommonDialogProvider> _logger;

    public CommonDialogProvider(
        IDialogService dialogService,
        IEventFacade eventFacade,
        IUserFeedbackService userFeedbackService,
        ILogger<CommonDialogProvider> logger)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _userFeedbackService = userFeedbackService;
        _logger = logger;
    }

    public Task Show(ICommonDialogOptions dialogOptions)
    {
        // Order matters if one options type derives from another: the first matching arm wins.
        // Unknown types fall through to a logged warning instead of throwing.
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

    /// <summary>
    /// Returns a completed task so callers can await any options type without a null check or an
    /// exception.
    /// </summary>
    private Task LogAndShowNothing(ICommonDialogOptions dialogOptions)
    {
        _logger.LogWarning(
            "Could not show a dialog for '{Type}'",
            dialogOptions.GetType().Name);
        return Task.CompletedTask;
    }
}
