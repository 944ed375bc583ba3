/*
 * Registers the dashboard's services, helpers and view models with the Autofac container, all in
 * one fluent chain. The chain starts from the shared Autofac extension helper. Some entries name
 * one class, and others pair a class with an interface. The registrations include the
 * connection-state view models (paused, disconnected, finding server, connecting and connected
 * variants) alongside the search, meshnet, dedicated-IP and timer helpers.
 */
using LorbeRel.Application.ViewModels.Dashboard.Connection.States;
namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

using Autofac;
using global::LorbeRel.Application.Messages.AutoConnect;
using global::LorbeRel.Application.UIServices.Dashboards.IpInfo;
using global::LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers;
using global::LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;
using global::LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;
using global::LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using global::LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting;
using global::LorbeRel.Application.ViewModels.Dashboard;
using global::LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using global::LorbeRel.Application.ViewModels.DedicatedServers.Helpers;
using global::LorbeRel.Application.ViewModels.FileSharing;
using global::LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using global::LorbeRel.Application.ViewModels.Servers.ServerList;
using global::LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using global::LorbeRel.Shared.Extensions.Autofac;

/// <summary>
/// Autofac modules are added to a ContainerBuilder with RegisterModule, and Autofac then calls Load
/// on that builder.
/// </summary>
public class DashboardModule : Module
{
    /// <summary>
    /// Load only declares registrations and resolves nothing, so the order of the Add calls does
    /// not matter for consumers that receive these types by constructor injection.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Where a second type argument is given, consumers ask for the interface (for example
        // IDedicatedIpServerProvider) and receive the paired class. Where one type is given,
        // consumers depend on the concrete class directly, as is done for every connection-state
        // view model here.
        builder.Singletons()
            .Add<AutoConnectMessagesHandler>()
            .Add<VpnUiConnectionParametersBuilder>()
            .Add<DedicatedIpServerProvider, IDedicatedIpServerProvider>()
            .Add<CurrentServerConnectedRepository, ICurrentServerConnectedRepository>()
            .Add<CountryAliasProvider>()
            .Add<ConnectionTargetSearchFilter, IConnectionTargetSearchFilter>()
            .Add<SearchServerListProvider>()
            .Add<SearchDedicatedServerListProvider>()
            .Add<ServerListSearchComparableProvider>()
            .Add<MeshnetDeviceListProvider>()
            .Add<SearchMeshnetDeviceListProvider>()
            .Add<MeshnetContext>()
            .Add<FileSharingDashboardRecentDevices>()
            .Add<ServerListDataTemplateSelector>()
            .Add<DedicatedIPViewModelHelper, IDedicatedIPViewModelHelper>()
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
