using Autofac;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Application.ViewModels.Notifications;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

#pragma warning disable MA0048
internal class InAppNotificationsModule : Module
#pragma warning restore MA0048
{
    /// <summary>
    /// Autofac runs this when the module is registered on a container builder. The view models
    /// and the panel are each registered with an IoC proxy; the resolver is registered without one.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<InAppNotificationDetailsContainerViewModel>(singleInstance: true, withIoCProxy: true)
            .Add<InAppNotificationDetailsResolver>(singleInstance: true)
            .Add<InAppNotificationListViewModel>(singleInstance: true, withIoCProxy: true)
            .Add<NotificationPanelViewModel>(singleInstance: true, withIoCProxy: true)
            // The bell the main screens hold: one instance, so the bell on screen is the one its
            // notification messages reach (the handler scan alone made one per message).
            .Add<InAppNotificationsContainerViewModel>(singleInstance: true, withIoCProxy: true);
    }
}
