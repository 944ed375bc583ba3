/*
 * Finds the IViewRegistration for a view type by searching each module's service provider and then
 * the shell's. It remembers which provider answered, so later lookups for that type go straight to
 * it. The provider list is built on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

namespace LorbeRel.Application.ViewModels.Shell;

public class ViewRegistrationResolver(
    IServiceProvider shellServiceProvider,
    IEnumerable<ModuleConfigurationBuilder> moduleConfigurations)
    : IViewRegistrationResolver
{
    private readonly IServiceProvider _shellServiceProvider = shellServiceProvider;
    private readonly IEnumerable<ModuleConfigurationBuilder> _moduleConfigurations = moduleConfigurations;
    private readonly Dictionary<Type, IServiceProvider> _viewRegistrationContainerCache = [];
    /// <summary>
    /// Static, so the lock is shared by every resolver instance.
    /// </summary>
    private static readonly object _lock = new();
    private IServiceProvider[] _serviceProviders = [];

    private IServiceProvider[] ServiceProviders
    {
        get
        {
            // A non-empty array means the list is ready. The second check inside the lock stops
            // two threads from both building it.
            if (_serviceProviders.Length != 0)
            {
                return _serviceProviders;
            }

            lock (_lock)
            {
                if (_serviceProviders.Length == 0)
                {
                    // Module providers come first in enumeration order and the shell's comes last.
                    // Union keeps only the first occurrence of a provider listed twice.
                    _serviceProviders = [.. _moduleConfigurations.Select(m => m.ServiceProvider).Union([_shellServiceProvider])];
                }
            }

            return _serviceProviders;
        }
    }

    public IViewRegistration<T> Resolve<T>()
        where T : System.Windows.FrameworkElement
    {
        var viewModelType = typeof(T);
        // A cache hit reuses the provider found earlier, and the registration is resolved from it
        // again on each call.
        if (_viewRegistrationContainerCache.TryGetValue(viewModelType, out var container))
        {
            var cachedRegistration = container.GetService<IViewRegistration<T>>();
            return cachedRegistration ?? throw new InvalidOperationException($"No view registered for {viewModelType}");
        }

        foreach (var scope in ServiceProviders)
        {
            // The first provider with a registration wins, so a module's registration takes
            // precedence over the shell's.
            var registration = scope.GetService<IViewRegistration<T>>();
            if (registration is not null)
            {
                _viewRegistrationContainerCache[viewModelType] = scope;
                return registration;
            }
        }

        throw new InvalidOperationException($"No view registered for {viewModelType}");
    }
}
