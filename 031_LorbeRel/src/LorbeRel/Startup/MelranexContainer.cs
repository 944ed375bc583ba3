/*
 * Wraps an Autofac container with helpers that resolve single, named, parameterised and
 * all-of-a-kind services, plus property injection and scoped callbacks. Most resolves open a child
 * lifetime scope and dispose it before returning, so anything owned by that scope is released when
 * the method returns. ResolveWithoutLifeTimeScope resolves from the root container instead.
 */
using Autofac;
using Autofac.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Startup
{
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
            using var lifetimeScope = _container.BeginLifetimeScope();

            // A null or empty key resolves the unnamed registration; any other key resolves the
            // service registered under that name.
            return string.IsNullOrEmpty(key) is true
                    ? lifetimeScope.Resolve(service)
                    : lifetimeScope.ResolveNamed(key, service);
        }

        public IEnumerable<object> GetAllInstances(Type service)
        {
            using var lifetimeScope = _container.BeginLifetimeScope();

            // Resolves an IEnumerable of the service type; if the result cannot be cast to
            // IEnumerable<object>, the caller gets an empty sequence instead of null.
            return lifetimeScope.Resolve(typeof(IEnumerable<>).MakeGenericType(service)) as IEnumerable<object> ?? Enumerable.Empty<object>();
        }

        public void BuildUp(object instance)
        {
            _container?.InjectProperties(instance);
        }

        public T Resolve<T>()
        {
            using var lifetimeScope = _container.BeginLifetimeScope();

            return lifetimeScope.Resolve<T>();
        }

        public T ResolveWithoutLifeTimeScope<T>()
        {
            return _container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            using var lifetimeScope = _container.BeginLifetimeScope();

            return lifetimeScope.ResolveNamed<T>(name);
        }

        public T Resolve<T>(params Parameter[] parameters)
        {
            using var lifetimeScope = _container.BeginLifetimeScope();

            return lifetimeScope.Resolve<T>(parameters);
        }

        public async Task ExecuteInScope(Func<ILifetimeScope, Task> action)
        {
            // The scope is disposed asynchronously in finally, after the action's task completes
            // or fails, so it lives for the whole awaited action.
            var scope = _container.BeginLifetimeScope();
            try
            {
                await action(scope);
            }
            finally
            {
                if (scope is not null)
                {
                    await scope.DisposeAsync();
                }
            }
        }

        public void ExecuteInScope(Action<ILifetimeScope> action)
        {
            using var lifetimeScope = _container.BeginLifetimeScope();

            action(lifetimeScope);
        }

        public void Dispose()
        {
            // Set before the container is disposed, so it reads true even if disposal throws.
            Disposed = true;

            _container.Dispose();
        }

        public ValueTask DisposeAsync()
        {
            Disposed = true;

            return _container.DisposeAsync();
        }
    }
}
