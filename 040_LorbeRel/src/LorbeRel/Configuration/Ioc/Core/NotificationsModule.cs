/*
 * Registers notification handling with Autofac. This covers the interaction event sinks, an
 * analytics listener, the in-app notification services, the notification processors with their
 * presenters and builders, content mapping and validation, the notifications HTTP client, and the
 * notification center's listener and message handler. Load makes the shared registrations first,
 * then calls the processor helper, then the notification center helper.
 */
using Autofac;
using LorbeRel.Application.Handlers;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Application.Services.NotificationCenter;
using LorbeRel.Application.Services.ToastNotifications;
using LorbeRel.Application.Services.ToastNotifications.NotificationListeners;
using LorbeRel.Application.UIServices.UserJourney;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Configuration.Ioc.Core;

internal class NotificationsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The unqualified sink comes from one of the imported namespaces, and the second is
        // written out in full because it has the same class name.
        builder.Singletons()
            .Add<NotificationInteractedEventsSink>()
            // 030's action center manager (AppModule) takes 067's sink of the same name.
            .Add<LorbeRel.Application.Core.Services.ToastNotifications.NotificationInteractedEventsSink>()
            .Add<ListenNotificationSendAnalytics, IListenNotificationInteracted>()
            .Add<InAppNotificationService, IInAppNotificationService>()
            .Add<ToastArgsInitializeStrategy>(null, true, true)
            .Add<InAppNotificationManager>(null, true, true);

        // NotificationCenterHandler is the only registration in this module that goes through
        // Transients() rather than Singletons() or SingleInstance().
        builder.Transients()
            .Add<NotificationCenterHandler>(null, true);

        // The call order matters for IListenNotificationInteracted. Load registers
        // ListenNotificationSendAnalytics for it first, and RegisterNotificationCenter adds
        // NotificationCenterInteraction last. Under Autofac's last-registration default, a plain
        // resolve of that interface therefore yields NotificationCenterInteraction, while an
        // IEnumerable resolve yields both.
        RegisterNotificationProcessors(builder);
        RegisterNotificationCenter(builder);
    }

    private static void RegisterNotificationCenter(ContainerBuilder builder)
    {
        // SingleInstance makes the container build one NotificationCenterInteraction and hand that
        // same object to every consumer that receives it.
        builder.RegisterType<NotificationCenterInteraction>()
            .As<IListenNotificationInteracted>()
            .SingleInstance();

        // AsImplementedInterfaces maps every interface the class implements to one shared
        // instance; the concrete type itself is not registered, so resolving
        // NotificationCenterMessageHandler directly fails.
        builder.RegisterType<NotificationCenterMessageHandler>()
            .AsImplementedInterfaces()
            .SingleInstance();
    }

    /// <summary>
    /// Both dark web monitor generations use the same class names. The unqualified processors come
    /// from an imported namespace and the UcpDarkWebMonitor ones are fully qualified. The two
    /// notification builders avoid a clash by registering under interfaces from separate
    /// namespaces.
    /// </summary>
    private static void RegisterNotificationProcessors(ContainerBuilder builder)
    {
        // The processors share INotificationProcessor. Consumers must resolve IEnumerable of
        // it to get all of them, because a single resolve returns only the last registered
        // processor.
        builder.Singletons()
            .Add<PromotionalInAppNotificationProcessor, INotificationProcessor>()
            .Add<PromotionalPushNotificationProcessor, INotificationProcessor>()
            .Add<UserServiceUpdateNotificationProcessor, INotificationProcessor>()
            .Add<DedicatedServerUpdateNotificationProcessor, INotificationProcessor>()
            .Add<UserProductUpdateNotificationProcessor, INotificationProcessor>()
            // the dark web monitor (both generations), Meshnet and logout messages, with the
            // two generations' notification builders and the multi-email one's processing helper
            .Add<DarkWebMonitorInAppNotificationProcessor, INotificationProcessor>()
            .Add<DarkWebMonitorPushNotificationProcessor, INotificationProcessor>()
            .Add<LorbeRel.Application.Services.NotificationCenter.UcpDarkWebMonitor.DarkWebMonitorInAppNotificationProcessor, INotificationProcessor>()
            .Add<LorbeRel.Application.Services.NotificationCenter.UcpDarkWebMonitor.DarkWebMonitorPushNotificationProcessor, INotificationProcessor>()
            .Add<MeshnetLivePeerUpdateNotificationProcessor, INotificationProcessor>()
            .Add<MeshnetDeletedDeviceNotificationProcessor, INotificationProcessor>()
            .Add<MeshnetInviteDeviceNotificationProcessor, INotificationProcessor>()
            .Add<UserLogoutNotificationProcessor, INotificationProcessor>()
            .Add<DarkWebMonitorNotificationProcessingHelper, IDarkWebMonitorNotificationProcessingHelper>()
            .Add<LorbeRel.Application.UIServices.DarkWebMonitor.DarkWebMonitorInAppNotificationBuilder, LorbeRel.Core.Interfaces.DarkWebMonitor.IDarkWebMonitorInAppNotificationBuilder>()
            .Add<LorbeRel.Application.UIServices.UcpDarkWebMonitor.DarkWebMonitorInAppNotificationBuilder, LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IDarkWebMonitorInAppNotificationBuilder>()
            .Add<UserJourneyInAppNotificationHandler>(null, true, true)
            .Add<InAppNotificationPresenter, IInAppNotificationPresenter>()
            .Add<PushNotificationPresenter, IPushNotificationPresenter>()
            .Add<ContentMapper, IInAppNotificationsContentMapper>()
            .Add<ContentValidator, IInAppNotificationsContentValidator>()
            .Add<NotificationsHttpClient, INotificationsHttpClient>();
    }
}
