/*
 * Registers server-list services with Autofac: composite, joined, country and category server
 * groups, server update and unavailability handling, the server store, the recommended server and
 * country identities. It also adds a hand-built P2P Cities group and the P2P server list with its
 * Current wrapper.
 */
using Autofac;
using LorbeRel.Application.Services.Handlers;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core;

internal class ServersModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<CompositeServerGroups, IServerGroups>()
            .Add<Countries, ICountriesServerGroups>(null, false, true)
            .Add<Categories, ICategoriesServerGroups>(null, false, true)
            .Add<JoinedServerGroups, ICompositeServerGroups>()
            .Add<UpdateServersHandler>(null, true)
            .Add<ServersUpdateService>(null, true)
            .Add<CountryIdentitiesProvider, ICountryIdentitiesProvider>()
            .Add<ServerUnavailableHandler, IServerUnavailableHandler>(null, true)
            .Add<ServerStore, IServerStore>()
            .Add<RecommendedServer, IRecommendedServer>(null, true);

        // A factory lambda supplies fixed constructor arguments, including ServerGroup.P2P, that
        // type-based registration could not. SingleInstance runs the lambda once, on first
        // resolve, and that resolve throws if no IServerTypeGroups is registered. The one instance
        // then serves both ICitiesServerGroups and Cities.
        builder.Register<Cities>(ctx =>
            {
                return new Cities(
                    cities: null,
                    group: ServerGroup.P2P,
                    serverTypeGroups: ctx.Resolve<IServerTypeGroups>()
                );
            })
            .As<ICitiesServerGroups>()
            .AsSelf()
            .SingleInstance();

        // the P2P reroute dialog (P2PModalViewModel) lists the P2P group's servers.
        builder.Singletons()
            .Add<LorbeRel.Application.Core.Services.Servers.P2PServers>()
            .Add<Current<LorbeRel.Application.Core.Services.Servers.P2PServers>>();
    }
}
