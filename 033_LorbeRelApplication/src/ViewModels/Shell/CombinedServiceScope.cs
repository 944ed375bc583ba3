/*
 * Opens one DI scope per supplied service provider at construction and treats them as a single
 * source. Lookups fan out across the scopes in the order the providers were given, and disposing
 * this object disposes every scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace LorbeRel.Application.ViewModels.Shell;

internal class CombinedServiceScope(IEnumerable<IServiceProvider> serviceProviders) : ICombinedServiceScope
{
    /// <summary>
    /// Scopes are created eagerly, so scoped services resolved through this object are shared until
    /// Dispose is called.
    /// </summary>
    private readonly IServiceScope[] _scopes = [.. serviceProviders.Select(s => s.CreateScope())];

    public IEnumerable<T> GetServices<T>(Type type)
    {
        foreach (var service in _scopes.SelectMany(scope => scope.ServiceProvider.GetServices(type)))
        {
            // GetServices(type) yields objects, so any result not assignable to T is skipped.
            if (service is T t)
            {
                yield return t;
            }
        }
    }

    public IEnumerable<T> GetKeyedServices<T>(string key)
        => _scopes.SelectMany(scope => scope.ServiceProvider.GetKeyedServices<T>(key));

    public void Dispose()
    {
        foreach (var scope in _scopes)
        {
            scope.Dispose();
        }
    }
}
