/*
 * Wraps the dialog service's confirmation dialog in yes/no/cancel style helpers. Every public
 * method funnels into ShowDialog, which maps Accept to true, Decline to false and any other result
 * to null. The helpers differ in which button texts they leave empty and in whether they collapse
 * null to a default.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.UIServices.MessageBoxes;

public class MessageBoxesHandler : IMessageBoxesHandler
{
    private readonly IDialogService _dialogService;

    public MessageBoxesHandler(IDialogService dialogService)
    {
        _dialogService = dialogService;
    }

    public async Task<bool?> ShowYesNoCancelDialog(string title, string message, string yesButtonText, string noButtonText, string cancelButtonText,
        string analyticsViewName = "")
    {
        // The positional true lands on isLarge, so three-button dialogs are always shown in the
        // large layout.
        return await ShowDialog(title, message, yesButtonText, noButtonText, cancelButtonText, true, analyticsViewName);
    }

    public async Task<bool> ShowYesNoDialog(string title, string message, string yesButtonText, string noButtonText, bool isLarge = false,
        bool defaultValue = false, string analyticsViewName = "", ConnectionSource? formReference = null)
    {
        // A null result becomes defaultValue. This is the only helper that forwards formReference.
        return await ShowDialog(title, message, yesButtonText, noButtonText, isLarge: isLarge, analyticsViewName: analyticsViewName,
            formReference: formReference) ?? defaultValue;
    }

    public async Task<bool?> ShowYesCancelDialog(string title, string message, string yesButtonText, string cancelButtonText, bool isLarge = false,
        string analyticsViewName = "")
    {
        // The second button text is empty and the cancel text fills the tertiary slot. The caller
        // gets true, false or null, with null left unchanged.
        return await ShowDialog(title, message, yesButtonText, string.Empty, cancelButtonText, isLarge, analyticsViewName);
    }

    public async Task<bool> ShowOkDialog(string title, string message, string okButtonText, bool isLarge = false, bool defaultValue = false,
        string analyticsViewName = "")
    {
        // Both other button texts are empty, and any non-Accept outcome that maps to null falls
        // back to defaultValue, which is false unless the caller says otherwise.
        return await ShowDialog(title, message, okButtonText, string.Empty, string.Empty, isLarge, analyticsViewName) ?? defaultValue;
    }

    private async Task<bool?> ShowDialog(string title, string message, string yesButtonText, string noButtonText, string tertiaryButtonText = "",
        bool isLarge = false, string analyticsViewName = "", ConnectionSource? formReference = null)
    {
        return await _dialogService.ShowConfirmationDialog(title, message, yesButtonText, noButtonText, tertiaryButtonText, isLarge, analyticsViewName,
            formReference) switch
        {
            ConfirmationDialogResult.Accept => true,
            ConfirmationDialogResult.Decline => false,
            _ => null
        };
    }
}
