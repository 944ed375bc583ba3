/*
 * Shows the auto-connect protocol dialog and reduces its outcome to a yes or no answer for the
 * caller.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.UIServices.MessageBoxes;

/// <summary>
/// Handles auto-connect protocol switch prompt UI
/// </summary>
public class AutoConnectProtocolPromptService : IAutoConnectProtocolPromptService
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;

    public AutoConnectProtocolPromptService(IDialogService dialogService, IEventFacade eventFacade)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Shows auto-connect protocol switch dialog
    /// </summary>
    public async Task<bool> ShowAutoConnectProtocolDialog()
    {
        // A new view model is built for each call, so no dialog state carries over between
        // prompts.
        var dialog = new AutoConnectProtocolDialogViewModel(_eventFacade);
        var result = await _dialogService.ShowCustomConfirmationDialog(dialog);
        // Only Accept yields true; Decline or any other result yields false.
        return result == ConfirmationDialogResult.Accept;
    }
}
