using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// Shows the app's own message boxes (BaseMessageBoxViewModel screens) as modal dialogs and
/// returns the button the user chose; a box closed without a button reports Cancel.
/// </summary>
public class CustomDialogService
{
    private readonly IWindowManager _windowManager;

    public CustomDialogService(IWindowManager windowManager)
    {
        _windowManager = windowManager;
    }

    public async Task<ConfirmationDialogResult> Show(BaseMessageBoxViewModel messageBoxViewModel)
    {
        await _windowManager.ShowDialogAsync(messageBoxViewModel);
        return messageBoxViewModel.Result;
    }
}
