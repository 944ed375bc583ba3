/*
 * Registers the Meshnet stack through the Singletons helper: storages and providers for keys and
 * machine UUID, the manager service, the routing and prerequisite managers, the connection
 * manager, the DERP server repository, the adapter whitelist and the VPN adapter information. Only
 * the shutdown deinitializer goes through the Transients helper, exposed as IBeforeShutdown.
 */
using Autofac;
using Liberation.Vpn.Meshnet;
using Liberation.OS.Devices;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Settings.Storage.Meshnet;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;

namespace LorbeRel.Service.Application.Modules;

internal class MeshnetModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Keys and machine UUID each pair a storage with a provider, and consumers depend on the
        // interfaces, so replacing an implementation changes only its entry here.
        builder.Singletons()
            .Add<MeshnetKeysStorage, IMeshnetKeysStorage>()
            .Add<MeshnetMachineUuidStorage, IMeshnetUuidStorage>()
            .Add<MeshnetManagerService, IMeshnetManagerService>()
            .Add<DraviRelRoutingManager, IDraviRelRoutingManager>(lazy: true)
            .Add<DraviRelRoutingPrerequisiteManager, IDraviRelRoutingPrerequisiteManager>()
            .Add<MeshnetKeyProvider, IMeshnetKeyProvider>()
            .Add<MeshnetMachineUuidProvider, IMeshnetMachineUuidProvider>()
            .Add<MeshnetConnectionManager, IMeshnetConnectionManager>()
            .Add<DerpServersRepository, IDerpServersRepository>()
            .Add<WhitelistAdaptersProvider, IWhitelistAdaptersProvider>()
            .Add<VpnAdapterInformationProvider>(null, false, true);

        // The deinitializer is the shutdown step that turns Meshnet and its rules off; it is
        // transient, so each shutdown executor gets its own.
        builder.Transients()
            .Add<MeshnetManagerTunnelDeinitializer, IBeforeShutdown>(lazy: true);
    }
}
