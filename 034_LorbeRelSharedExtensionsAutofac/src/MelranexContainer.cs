/*
 * Wraps a built Autofac container with service-locator lookups, most of which open a child
 * lifetime scope per call and dispose it before returning. Dispose and DisposeAsync set Disposed
 * and dispose the container.
 */
using Autofac;
using Autofac.Core;

namespace LorbeRel.Shared.Extensions.Autofac;

public class MelranexContainer : IDisposable, IAsyncDisposable
{
    private readonly IContainer _container;

    public MelranexContainer(IContainer container)
    {
        _container = container;
    }
    
    public bool Disposed { get; private set; }

    public object GetInstance(Type service, string key)
    {
        // Disposable instances that this scope creates and tracks are disposed when the method
        // returns. Singletons live in the root scope and stay alive.
        using var scope = _container.BeginLifetimeScope();

        // A null or empty key selects the unnamed registration.
        return string.IsNullOrEmpty(key)
            ? scope.Resolve(service)
            : scope.ResolveNamed(key, service);
    }

    public IEnumerable<object> GetAllInstances(Type service)
    {
        using var scope = _container.BeginLifetimeScope();

        // Resolving IEnumerable<service> gives every registration, or an empty set if there are
        // none. For a value-type service the cast yields null and the fallback applies.
        return (scope.Resolve(typeof(IEnumerable<>).MakeGenericType(service)) as IEnumerable<object>) ?? Enumerable.Empty<object>();
    }

    public void BuildUp(object instance)
    {
       _container?.InjectProperties(instance);
    }

    public T Resolve<T>()
    {
        using var scope = _container.BeginLifetimeScope();

        return scope.Resolve<T>();
    }

    public T ResolveWithoutLifeTimeScope<T>()
    {
        // Resolves from the root, so tracked instances live until the container is disposed.
        return _container.Resolve<T>();
    }

    public T Resolve<T>(string name)
    {
        using var scope = _container.BeginLifetimeScope();
        
        return scope.ResolveNamed<T>(name);
    }

    public T Resolve<T>(params Parameter[] parameters)
    {
        using var scope = _container.BeginLifetimeScope();
        
        return scope.Resolve<T>(parameters);
    }

    public async Task ExecuteInScope(Func<ILifetimeScope, Task> action)
    {
        // The scope stays open until the awaited action finishes.
        await using var scope = _container.BeginLifetimeScope();

        await action(scope);
    }
    
    public void ExecuteInScope(Action<ILifetimeScope> action)
    {
        using var scope = _container.BeginLifetimeScope();

        action(scope);
    }
    
    public void Dispose()
    {
        Disposed = true;
        _container.Dispose();
    }
    public ValueTask DisposeAsync()
    {
        Disposed = true;
        return _container.DisposeAsync();
    }
}
