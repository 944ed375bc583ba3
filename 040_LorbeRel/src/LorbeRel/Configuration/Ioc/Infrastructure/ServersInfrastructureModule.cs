/*
 * Registers the server-list pipeline with Autofac as singletons: the serialized servers file,
 * snapshot reader, local and remote pickers, post-quantum policy, VPN and exit-node servers and
 * the cache layers, plus a validating decorator over the API servers service.
 */
using Autofac;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Infrastructure.ServerPicker;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class ServersInfrastructureModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // CachedServers is built by hand from the concrete VpnServers registration and the
        // persisted servers cache, with eager instantiation asked for.
        builder
            .Singletons()
            .Add<BinarySerializedServersFile, IServersFile>()
            .Add<CompactServerListSnapshotReader, ICompactServerListSnapshotReader>()
            .Add<PCAServerPicker, ILocalServerPicker>()
            .Add<ServerSideServerRequester, IRemoteServerRequester>()
            .Add<PostQuantumPolicy, IPostQuantumPolicy>()
            .Add<ServerPicker, IServerPicker>(true)
            .Add<ExitNodesServers, IExitNodesServers>()
            .Add<VpnServers>()
            .Add<CacheFileCopier>(true)
            .Add<ServerTypeGroups>(true)
            .Add<PopulateServers>(true)
            .AddContext<CachedServers>(c => new CachedServers(
                c.Resolve<VpnServers>(),
                c.Resolve<IPersistedServersCache>()),
                instantiateEagerly: true)
            .Add<FileBackedServers>(true);

        // Autofac wraps the IApiServers implementation in ValidatedServers, so anything resolving
        // IApiServers gets the validating wrapper.
        builder.RegisterDecorator<ValidatedServers, IApiServers>();
    }
}
