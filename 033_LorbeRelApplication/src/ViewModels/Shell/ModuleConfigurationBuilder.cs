/*
 * Holds one module's own service collection, Autofac container builder and configuration, and
 * takes the module through its setup stages. First Configure lets the module register services and
 * adds the configuration. Then BuildContainer copies the registrations into Autofac, builds once
 * and hands the provider to the module. Then InitializeLayout runs. Each stage is logged through
 * the buffered Logger, and disposal disposes the built container.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.Configuration;
using LorbeRel.Application.ViewModels.Shell.ModularZones;

namespace LorbeRel.Application.ViewModels.Shell;

public sealed class ModuleConfigurationBuilder(
    IModule module,
    IServiceCollection hostServices)
    : IModuleConfigurationBuilder
{
    private readonly IModule _module = module;

    /// <summary>
    /// Kept apart from HostServices: registrations made here go only into this module's container.
    /// </summary>
    public IServiceCollection Services { get; } = new ServiceCollection();

    public IServiceCollection HostServices { get; } = hostServices;

    public ContainerBuilder ContainerBuilder { get; } = new ContainerBuilder();

    public IConfigurationManager Configuration { get; } = ConfigurationManagerFactory.CreateBase();

    public IServiceProvider? ServiceProvider { get; private set; }

    public void Configure()
    {
        _module.Configure(this);
        // Registered after the module's Configure, so it is the later IConfiguration registration
        // and the one resolved for a single IConfiguration.
        Services.AddSingleton<IConfiguration>(_ => Configuration);
        Logger.LogInfo("Configured {Name} module", _module.Id);
    }

    public void BuildContainer()
    {
        // Building happens once; a second call throws instead of building another container.
        if (ServiceProvider is not null)
        {
            throw new InvalidOperationException($"\"{_module.Id}\"'s container already built");
        }

        // Populate copies the registrations at this point, so services added to Services later are
        // not in the container.
        ContainerBuilder.Populate(Services);
        var moduleContainer = ContainerBuilder.Build();
        // Use the container's service provider directly to avoid the ServiceProvider being captured
        // as a dependency of singleton services (e.g. ViewDecorator) in its parent container's disposal tree.
        // Let each module dispose their own ServiceProvider's services.
        ServiceProvider = (IServiceProvider)moduleContainer;
        _module.AfterContainerBuilt(ServiceProvider);
        Logger.LogInfo("{Name} module container built", _module.Id);
    }

    public void InitializeLayout(ILayoutManager layoutManager)
    {
        _module.InitializeLayout(layoutManager);
        Logger.LogInfo("{Name} module layout initialized", _module.Id);
    }

    public void Dispose()
    {
        (ServiceProvider as IDisposable)?.Dispose();
    }

    public ValueTask DisposeAsync()
    {
        // Async disposal is used when the container offers it; otherwise it falls back to
        // synchronous Dispose.
        if (ServiceProvider is IAsyncDisposable disposable)
        {
            return disposable.DisposeAsync();
        }

        Dispose();
        return ValueTask.CompletedTask;
    }
}
