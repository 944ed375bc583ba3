/*
 * Registers the status view models through the Singletons() helper. These cover the inactive,
 * never-subscribed, connecting, connected, disconnected, paused and trusted Wi-Fi states, along
 * with the VPN states view model, the in-app notification details container and the status box
 * container.
 */
using Autofac;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Application.Core.ViewModels.Status;
using LorbeRel.Core.Interfaces.Startup;
using InAppNotificationDetailsContainerViewModel = LorbeRel.Application.ViewModels.InAppNotifications.InAppNotificationDetailsContainerViewModel;
using LorbeRel.Shared.AutoFac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class StatusModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
                builder.Singletons()
                .Add<VpnStatesStatusViewModel>(null, true, true)
                .Add<InactiveStatusViewModel>()
                .Add<NeverSubscribedStatusViewModel>()
                .Add<ConnectedStatusViewModel>()
                .Add<ConnectingStatusViewModel>()

                .Add<InAppNotificationDetailsContainerViewModel>()
                .Add<DisconnectedStatusViewModel>()
                .Add<TrustedWifiStatusViewModel>()
                .Add<StatusBoxContainerViewModel, IOnUserChange>(null, false, true)
                .Add<PausedStatusViewModel>();
        }
    }
}
