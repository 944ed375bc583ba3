/*
 * Registers the meshnet view models and their helper services with an Autofac container builder,
 * so that screens and handlers get them through constructor injection instead of creating them.
 * Two fluent chains split the types by lifetime: the Transients chain holds the toggle and
 * deprecated components, and the Singletons chain holds all other types. Some registrations also
 * expose the class under an interface, so consumers depend on that interface. The alias on
 * MeshnetViewModel ties that name to the type under DashboardOld.Meshnet, which is the one
 * registered below.
 */
using Autofac;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.UIServices.Meshnet.FileShare;
using LorbeRel.Application.UIServices.Meshnet.LinkedDevices;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;
using LorbeRel.Application.ViewModels.Meshnet.LinkDevices;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;
using LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions;
using LorbeRel.Application.ViewModels.Meshnet.SecuritySuite;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Application.ViewModels.MeshnetShared;
using LorbeRel.Shared.Extensions.Autofac;
using MeshnetViewModel = LorbeRel.Application.ViewModels.DashboardOld.Meshnet.MeshnetViewModel;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

/// <summary>
/// Autofac runs this module's registrations when the module is added to a ContainerBuilder,
/// typically through RegisterModule, so the types below are only known to containers built after
/// that call.
/// </summary>
internal class MeshnetModule : Module
{
    /// <summary>
    /// Each type appears only once across both chains, so nothing here overrides another
    /// registration inside this module. Moving a type between chains changes whether consumers
    /// share one object or each get their own.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Kept out of the singleton chain, so each component that asks for one of these types
        // works with its own instance.
        builder.Transients()
            .Add<MeshnetDeprecatedComponentViewModel>()
            .Add<MeshnetToggleComponentViewModel>();

        // Some calls pass four extra arguments, such as null with three flags, while the others
        // rely on the extension's defaults. The two-type form registers the first class as the
        // implementation behind the second, interface, type.
        builder.Singletons()
            .Add<MeshnetViewModel>(null, true, true, true)
            .Add<MeshnetDevicesViewModel>(null, true, true, true)
            .Add<MeshnetIntroScreenViewModel>()
            .Add<MeshnetDocumentationUrlsHandler, IMeshnetDocumentationUrlsHandler>(null, false, false, false)
            .Add<MeshnetLinkedDevicesMainViewModel>()
            .Add<MeshnetLinkedDevicesTabContainerViewModel>(null, false, false, false)
            .Add<MeshnetDeviceModelList>()
            .Add<MeshnetDeviceRemoteAccessPermissionsViewModel>()
            .Add<MeshnetDeviceTrafficRoutingPermissionsViewModel>()
            .Add<MeshnetDeviceFileSharingPermissionsViewModel>()
            .Add<MeshnetDeviceDetailsViewModel>()
            .Add<MeshnetSentInvitationsListViewModel>()
            .Add<MeshnetReceivedInvitationsListViewModel>()
            .Add<FileSharingDialogHandler>(null, true, false, false)
            .Add<FileSharingService>()
            .Add<MeshnetTrafficRoutingValidator, IMeshnetTrafficRoutingValidator>(null, false, false, false)
            .Add<MeshnetDeviceHandler, IMeshnetDeviceHandler>(null, false, false, false)
            .Add<DeviceNicknameValidator, IDeviceNicknameValidator>(null, false, false, false)
            .Add<MeshnetSecuritySuiteCardViewModel>()
            .Add<MeshnetDashboardSecuritySuiteCardViewModel>()
            // the file sharing and traffic routing screens, the dashboard's favourite
            // peers and the onboarding steps; one instance each, so the handlers that update
            // them reach the instance on screen
            .Add<LorbeRel.Application.ViewModels.Meshnet.FileSharing.MeshnetFileSharingMainViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.FileSharing.MeshnetFileSharingTabContainerViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing.MeshnetMyFileSharingListViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing.MeshnetExternalFileSharingListViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.TrafficRouting.MeshnetTrafficRoutingMainViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.TrafficRouting.MeshnetTrafficRoutingTabContainerViewModel>()
            .Add<LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting.MeshnetExternalTrafficRoutingListViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.FeatureListViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.MeshnetFavoritePeersViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow.FavoriteDevicesViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow.FavoriteDevicesTabContainerViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow.AllDevicesListViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow.PersonalDevicesListViewModel>()
            .Add<LorbeRel.Application.ViewModels.DashboardOld.Meshnet.PeerListWindow.ExternalDevicesListViewModel>()
            .Add<LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding.MeshnetOnboardingDevicesExplanationScreenViewModel>()
            .Add<LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding.MeshnetOnboardingAddressesExplanationScreenViewModel>()
            .Add<LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding.MeshnetOnboardingTrafficRoutingScreenViewModel>();
    }
}
