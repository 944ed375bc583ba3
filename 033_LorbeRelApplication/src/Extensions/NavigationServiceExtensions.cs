/*
 * Extension methods that navigate to three fixed screens by passing a hard-coded view-model name
 * to NavigateTo. Callers avoid repeating the name strings, and each method returns the navigation
 * task without awaiting it.
 */
using LorbeRel.Application.UIServices.Navigation;
using System.Threading.Tasks;

namespace LorbeRel.Application.Extensions;

public static class NavigationServiceExtensions
{
    public static Task NavigateToOldMainNavigationScreen(this INavigationService navigationService)
    {
        return navigationService.NavigateTo("OldMainScreenNavigationViewModel");
    }
    
    public static Task NavigateToMainNavigationScreen(this INavigationService navigationService)
    {
        return navigationService.NavigateTo("MainScreenNavigationViewModel");
    }
    
    public static Task NavigateToLoadingScreen(this INavigationService navigationService)
    {
        return navigationService.NavigateTo("LoadingViewModel");
    }
}
