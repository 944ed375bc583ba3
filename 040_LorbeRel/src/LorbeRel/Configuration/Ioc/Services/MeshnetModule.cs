/*
 * Registers the application-level meshnet services in an Autofac module. These cover the
 * preference, navigation, popup and peer handlers, the start demanders with their resolver, the
 * DalroFen service and notification handlers, the file-sharing context menu, and the side panel,
 * dashboard and traffic-routing pieces. Most entries pass an explicit null and three flags, while
 * the last six use Add's defaults. The using alias at the top fixes which
 * MeshnetAvailabilityChecker type is registered.
 */
using Autofac;
using Liberation.OS.ContextMenu;
using LorbeRel.Application.Handlers.Meshnet;
using LorbeRel.Application.Services.CyberSec;
using LorbeRel.Application.Services.Meshnet;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.UIServices.Meshnet.Demander;
using LorbeRel.Application.UIServices.Meshnet.ErrorInformer;
using LorbeRel.Application.UIServices.Meshnet.LinkedDevices;
using LorbeRel.Application.UIServices.Meshnet.Service;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Shared.Extensions.Autofac;
using MeshnetAvailabilityChecker = LorbeRel.Application.Core.Services.MeshNet.MeshnetAvailabilityChecker;

namespace LorbeRel.Configuration.Ioc.Services;

internal class MeshnetModule : Module
{
    /// <summary>
    /// Load runs when the module is registered on a ContainerBuilder. Every registration below
    /// therefore exists before the container is built.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Three demanders share IMeshnetStartDemander: MeshnetPostQuantumDemander,
        // MeshnetMultiWindowsUsersDemander and, at the end of the chain,
        // MeshnetReconnectToVpnAndValsaLiaProtocolDemander. Code resolving that interface
        // therefore has more than one implementation, and moving these calls changes their
        // registration order. Several entries, such as FileSharingContextMenuHandler,
        // MeshnetPeersHandler and MeshnetTrafficRoutingConnector, get no interface type argument.
        // The second flag is true only for those three, and the third flag is false on every
        // explicit call. The dashboard and traffic-routing types are written with full namespaces
        // because none of the using directives imports them.
        builder.Singletons()
            .Add<MeshnetPreferencesHandler, IMeshnetPreferencesHandler>(null, true, false, false)
            .Add<FileSharingContextMenuHandler>(null, true, true, false)
            .Add<FileSharingContextMenu, IFileSharingContextMenu>(null, false, false, false)
            .Add<ContextMenu, IContextMenu>(null, false, false, false)
            .Add<MeshnetDemandResolver, IMeshnetDemandResolver>(null, false, false, false)
            .Add<MeshnetPostQuantumDemander, IMeshnetStartDemander>(null, false, false, false)
            .Add<MeshnetMultiWindowsUsersDemander, IMeshnetStartDemander>(null, false, false, false)
            .Add<MeshnetStateController, IMeshnetStateController>(null, true, false, false)
            .Add<MeshnetAvailabilityChecker, IMeshnetAvailabilityChecker>(null, false, false, false)
            .Add<DalroFenService, IDalroFenServiceApp>(null, true, false, false)
            .Add<DalroFenNotificationIntermediateHandler>(null, true, false, false)
            .Add<DalroFenNotificationHandler, IDalroFenNotificationHandler>(null, true, false, false)
            .Add<MeshnetService, IMeshnetService>(null, true, false, false)
            .Add<MeshnetErrorInformer, IMeshnetErrorInformer>(null, true, false, false)
            .Add<MeshnetServiceRefresher, IMeshnetServiceRefresher>(null, false, false, false)
            .Add<MeshnetServiceInvites, IMeshnetServiceInvites>(null, false, false, false)
            .Add<LinkedDevicesService, ILinkedDevicesService>(null, true, false, false)
            .Add<MeshnetServiceDevices, IMeshnetServiceDevices>(null, false, false, false)
            .Add<MeshnetPeersHandler>(null, true, true, false)
            .Add<MeshnetNavigationHandler>(null, true, false, false)
            .Add<FileSharingNavigationHandler>(null, true, false, false)
            .Add<MeshnetPopupHandler>(null, true, false, false)
            .Add<MeshnetTrafficRoutingConnector>(null, true, true, false)
            .Add<DeepLinkOriginValidator, IDeepLinkOriginValidator>(null, false, false, false)
            // the side panel's exit-node items (its [RegisterService(Singleton)] has no
            // reader), the dashboard's favourite peers, and the two handlers that count routing
            // peers and unfinished transfers across messages
            .Add<MeshnetSidePanelItemsBuilder, IMeshnetSidePanelItemsBuilder>()
            .Add<LorbeRel.Application.Services.DashboardOld.FavoritePeersRepository, LorbeRel.Core.Interfaces.DashboardOld.IFavoritePeersRepository>()
            .Add<LorbeRel.Application.UIServices.Dashboards.FavoriteMeshnetPeersManger, LorbeRel.Application.UIServices.Dashboards.IFavoriteMeshnetPeersManger>()
            .Add<LorbeRel.Application.UIServices.Meshnet.TrafficRouting.TrafficRoutingStatuses>()
            .Add<FileSharingTabBadgeHandler>()
            // the first start demand (reconnect a ValsaLia connection), also marked
            // [RegisterService(Singleton)]
            .Add<MeshnetReconnectToVpnAndValsaLiaProtocolDemander, IMeshnetStartDemander>();
    }
}
