using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.NavigationCallbacks;

/// <summary>
/// A screen told by the navigation service that navigation has moved on to another screen.
/// </summary>
public interface IOnNavigatedFrom
{
    Task OnNavigatedFrom();
}
