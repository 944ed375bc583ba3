/*
 * Shows the reconnect dialog for toggling lite protection and reduces its outcome to a yes or no
 * answer.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.UIServices.MessageBoxes;

/// <summary>
/// Handles reconnect prompt UI when toggling the lite protection
/// </summary>
public class LiteReconnectPromptService : ILiteReconnectPromptService
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;

    public LiteReconnectPromptService(IDialogService dialogService, IEventFacade eventFacade)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Shows reconnect dialog
    /// </summary>
    public async Task<bool> ShowLiteReconnectDialog(bool isTurningOn)
    {
        // Each call builds a fresh view model, and isTurningOn is the only input that varies
        // between prompts.
        var dialog = new LiteReconnectDialogViewModel(_eventFacade, isTurningOn);
        var result = await _dialogService.ShowCustomConfirmationDialog(dialog);
        // Only Accept yields true; Decline or any other result yields false.
        return result == ConfirmationDialogResult.Accept;
    }
}
