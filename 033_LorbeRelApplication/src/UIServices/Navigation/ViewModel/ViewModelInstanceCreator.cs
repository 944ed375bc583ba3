using Autofac;
using Caliburn.Micro;
using LorbeRel.Application.UIServices.Navigation.Resolver;

namespace LorbeRel.Application.UIServices.Navigation.ViewModel;

/// <summary>
/// Gets the container's instance of a named view model; the view model must be registered.
/// </summary>
internal class ViewModelInstanceCreator : IViewModelInstanceCreator
{
    private readonly ILifetimeScope _scope;
    private readonly IViewModelTypeResolver _typeResolver;

    public ViewModelInstanceCreator(ILifetimeScope scope, IViewModelTypeResolver typeResolver)
    {
        _scope = scope;
        _typeResolver = typeResolver;
    }

    public Screen CreateInstance(string name) => (Screen)_scope.Resolve(_typeResolver.GetType(name));
}
