using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using LorbeRel.Application.ViewModels.Shell;

namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// Used for performing navigation inside the application.
/// </summary>
public interface INavigationService
{
    /// <summary>
    /// Performs navigation to the view with the given name.
    /// </summary>
    Task NavigateTo(string viewName);

    /// <summary>
    /// Performs navigation to the view with the given name, passing an input argument.
    /// </summary>
    Task NavigateTo<T>(string viewName, T arg);

    /// <summary>
    /// Performs navigation to the view using a view model instance instead of a name.
    /// </summary>
    Task NavigateTo(object viewModelInstance);

    /// <summary>
    /// Makes a module's main screen tab reachable through its navigation URI.
    /// </summary>
    void RegisterForNavigation(IMainZone zone, NavigationOptions navigationOptions);
}
