/*
 * Binds seven meshnet infrastructure implementations to their interfaces inside an Autofac module,
 * so other code can resolve them by interface. The module only records registrations and creates
 * nothing itself.
 */
using Autofac;
using Liberation.OS;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Infrastructure.Windows.Meshnet;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class MeshnetInfrastructureModule : Module
{
    /// <summary>
    /// Autofac calls Load when the module is registered on a ContainerBuilder, and these
    /// registrations take effect once that builder's container is built.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Every Add here passes null and three false flags. The service and view-model modules set
        // some of those flags to true.
        builder.Singletons()
            .Add<MeshnetApiClient, IMeshnetApiClient>(null, false, false, false)
            .Add<PersistentMeshnetKeysProvider, IPersistentMeshnetKeysProvider>(null, false, false, false)
            .Add<OsInfoRetriever, IOsInfoRetriever>(null, false, false, false)
            .Add<MeshnetDeviceRepository, IMeshnetDeviceRepository>(null, false, false, false)
            .Add<MeshnetManager, IMeshnetManager>(null, false, false, false)
            .Add<MeshnetServiceClient, IMeshnetServiceClient>(null, false, false, false)
            .Add<MeshnetLeakGuardManager, IMeshnetLeakGuardManager>(null, false, false, false);
    }
}
