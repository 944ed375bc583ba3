/*
 * Hands out instance locators and combined scopes that span every module's service provider plus
 * the root provider captured at construction.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Application.ViewModels.Shell;

public class AppServiceProvider(
    IServiceProvider serviceProvider, IEnumerable<ModuleConfigurationBuilder> modules) : IAppServiceProvider
{
    private readonly IServiceProvider _serviceProvider = serviceProvider;
    private readonly ModuleConfigurationBuilder[] _modules = modules.ToArray();

    public IInstanceLocator<T> CreateInstanceLocator<T>(Type type) => new CombinedInstanceLocator<T>(this, type);

    public ICombinedServiceScope CreateScope() => new CombinedServiceScope(GetProviders());
    /// <summary>
    /// Modules without a provider are dropped, and the root provider always goes last; with module
    /// A (provider set) and module B (none), the array is [A's provider, root].
    /// </summary>
    private IServiceProvider[] GetProviders() => _modules.Select(m => m.ServiceProvider).Where(s => s != null).Append(_serviceProvider).ToArray();
}
