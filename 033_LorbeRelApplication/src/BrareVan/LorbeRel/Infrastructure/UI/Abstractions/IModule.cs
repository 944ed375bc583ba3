using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// A feature module: registers its services, then adds its views to the shell zones.
/// </summary>
public interface IModule
{
    string Id { get; }

    void Configure(IModuleConfigurationBuilder builder);

    void AfterContainerBuilt(IServiceProvider serviceProvider);

    void InitializeLayout(ILayoutManager layoutManager);
}
