using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.NavigationCallbacks;

/// <summary>
/// A screen told by the navigation service that it has just been navigated to, after it became
/// the shell's active screen.
/// </summary>
public interface IOnNavigatedTo
{
    Task OnNavigatedTo();
}
