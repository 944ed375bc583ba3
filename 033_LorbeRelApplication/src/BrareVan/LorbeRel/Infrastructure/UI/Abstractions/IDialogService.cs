using System.Threading.Tasks;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Shows view models as modal dialogs, windows and popups.
/// </summary>
public interface IDialogService
{
    Task ShowModal(Screen viewModel);

    /// <summary>
    /// Shows the view model registered under the given name as a modal dialog.
    /// </summary>
    Task ShowModal(string viewModelName);

    Task<bool?> ShowDialog(Screen viewModel);

    Task ShowPopup(Screen viewModel);

    Task CloseAllPopups();
}
