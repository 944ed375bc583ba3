/*
 * Autofac module that registers the dashboard's services and view models. These cover connection
 * parameters, dedicated IP and dedicated server helpers, server list search, grouping and update
 * providers, and Meshnet device lists and routing. They also cover IP and ISP info, card layout,
 * the view models for each connection state, a stopwatch wrapper and a timer provider. Autofac
 * calls Load when the module is registered with a ContainerBuilder, so none of these types can be
 * resolved before that. The DisconnectedViewModel alias fixes which type of that name is
 * registered: the one in ViewModels.Dashboard.Connection.States.
 */
using Autofac;
using LorbeRel.Application.Messages.AutoConnect;
using LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;
using LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers;
using LorbeRel.Application.ViewModels.DedicatedServers.Helpers;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Application.UIServices.Meshnet;
using DisconnectedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.DisconnectedViewModel;

namespace LorbeRel.Application.Ioc;

public class DashboardModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Every registration here shares the one chain started by Singletons(), so each type gets
        // the lifetime that helper applies; a type that needs another lifetime has to be
        // registered outside this chain. The connection-state view models, from PausedViewModel to
        // ConnectedToMeshnetViewModel, sit in the same chain as ConnectionStateContainerViewModel.
        builder.Singletons()
            .Add<AutoConnectMessagesHandler>()
            .Add<VpnUiConnectionParametersBuilder>()
            .Add<DedicatedIpServerProvider, IDedicatedIpServerProvider>()
            .Add<CurrentServerConnectedRepository, ICurrentServerConnectedRepository>()
            .Add<CountryAliasProvider>()
            .Add<ConnectionTargetSearchFilter,IConnectionTargetSearchFilter>()
            .Add<ServerListGrouping, IServerListGrouping>()
            .Add<CalroRioObfuscatedTabSourceHelper, ICalroRioObfuscatedTabSourceHelper >()
            .Add<ServerListProviderUpdater, IServerListProviderUpdater>()
            .Add<SearchServerListProvider>()
            .Add<SearchDedicatedServerListProvider>()
            .Add<ServerListSearchComparableProvider>()
            .Add<MeshnetDeviceModelList>()
            .Add<MeshnetTrafficRoutingConnector>()
            .Add<MeshnetDeviceListProvider>()
            .Add<SearchMeshnetDeviceListProvider>()
            .Add<MeshnetContext>()
            .Add<ServerListDataTemplateSelector>()
            .Add<DedicatedIPViewModelHelper, IDedicatedIPViewModelHelper>()
            .Add<DedicatedIPServerListFetcher, IDedicatedIPServerListFetcher>()
            .Add<DedicatedServerViewModelHelper, IDedicatedServerViewModelHelper>()
            .Add<DedicatedIPFeatureConfigWatcher>()
            .Add<IntroducedUXChangesPopupViewModel>()
            .Add<IPAndIspInfo>()
            .Add<CardLayoutStateController, ICardLayoutStateController>()
            .Add<ConnectionStateContainerViewModel>()
            .Add<PausedViewModel>()
            .Add<DisconnectedViewModel>()
            .Add<FindingServerViewModel>()
            .Add<ConnectingToStandardViewModel>()
            .Add<ConnectingToMeshnetViewModel>()
            .Add<ConnectedToStandardViewModel>()
            .Add<ConnectedToSpecialtyViewModel>()
            .Add<ConnectedToMeshnetViewModel>()
            .Add<IpAndIspInformationStatusViewModel>()
            .Add<StopwatchWrapper>()
            .Add<TimerProvider>();
    }
}
