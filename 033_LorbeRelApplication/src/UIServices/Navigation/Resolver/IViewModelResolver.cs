using LorbeRel.Application.ViewModels.NavigationCallbacks;

namespace LorbeRel.Application.UIServices.Navigation.Resolver;

/// <summary>
/// A contract that turns a view name into a ViewModelResolveResult.
/// </summary>
internal interface IViewModelResolver
{
    ViewModelResolveResult ResolveByName(string name);
}
