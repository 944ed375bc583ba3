using LorbeRel.Application.UIServices.Navigation;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Main;

/// <summary>
/// A contract for a main-zone item that supplies NavigationOptions, the type that
/// INavigationService.RegisterForNavigation takes.
/// </summary>
internal interface INavigateableByUri
{
    NavigationOptions NavigationOptions { get; }
}
