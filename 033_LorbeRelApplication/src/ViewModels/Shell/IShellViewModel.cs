using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell;

/// <summary>
/// A contract for the shell view model: it reports whether the main view is active, holds a flag
/// for the overlay colour and activates a Screen.
/// </summary>
public interface IShellViewModel
{
    bool IsMainViewActive();

    bool ShowOverlayColor { get; set; }

    Task ActivateItemAsync(Screen item, CancellationToken cancellationToken = default);
}
