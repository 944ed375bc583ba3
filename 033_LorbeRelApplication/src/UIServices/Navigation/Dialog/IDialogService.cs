/*
 * Extends the shared dialog service with confirmation dialogs, built from a prepared message box
 * view model, from plain texts, or with a check box, and closes popups of the given view model
 * types.
 */
namespace LorbeRel.Application.UIServices.Navigation.Dialog;

using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Models.Analytics;
using System.Threading.Tasks;

public interface IDialogService : BrareVan.LorbeRel.Infrastructure.UI.Abstractions.IDialogService
{
    Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(BaseMessageBoxViewModel messageBoxViewModel);

    Task ClosePopups(params System.Type[] viewModelTypes);

    /// <summary>
    /// Only the title, message and two button texts are required; by default there is no third
    /// button, the dialog is small, and no analytics view name or connection source is passed.
    /// </summary>
    Task<ConfirmationDialogResult> ShowConfirmationDialog(string title, string message, string yesButtonText, string noButtonText, string tertiaryButtonText = "", bool isLarge = false, string analyticsViewName = "", ConnectionSource? formReference = null);
    Task<ConfirmationDialogWithCheckBoxResult> ShowConfirmationDialogWithCheckBox(DialogPropertiesWithCheckBox properties);
}
