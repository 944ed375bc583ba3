using Autofac;
using LorbeRel.Application.UIServices.Navigation.ViewModel;
using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Navigation.Resolver;

/// <summary>
/// Resolves a view model by name: a registered one comes from the container and is shared; an
/// unregistered one is built in a child lifetime scope that the result owns.
/// </summary>
internal class ViewModelResolver : IViewModelResolver
{
    private readonly ILifetimeScope _scope;
    private readonly IViewModelTypeResolver _typeResolver;
    private readonly IViewModelInstanceCreator _instanceCreator;

    public ViewModelResolver(ILifetimeScope scope, IViewModelTypeResolver typeResolver, IViewModelInstanceCreator instanceCreator)
    {
        _scope = scope;
        _typeResolver = typeResolver;
        _instanceCreator = instanceCreator;
    }

    public ViewModelResolveResult ResolveByName(string name)
    {
        var type = _typeResolver.GetType(name);
        if (_scope.IsRegistered(type))
        {
            return new ViewModelResolveResult(name, _instanceCreator.CreateInstance(name));
        }

        var owner = _scope.BeginLifetimeScope(b => b.RegisterType(type).AsSelf());
        return new ViewModelResolveResult(name, (Screen)owner.Resolve(type), owner);
    }
}
