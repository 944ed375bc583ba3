/*
 * Registers the notification-center infrastructure with Autofac: a user ID generator, history, the
 * notification center client, a tag adapter offered under the MQTT subscription tag provider
 * contract, a cleanup service, a periodic task duration provider and the in-app notification
 * repository. Load adds these through one chained Singletons() builder, then hands the same
 * builder to a helper that adds the subscription topic providers. Autofac calls Load when the
 * module is registered on a container builder.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using LorbeRel.Application.Handlers;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Infrastructure.LocalDatabase.InAppNotificationStorage;
using LorbeRel.Infrastructure.NotificationCenter;
using LorbeRel.Infrastructure.NotificationCenter.History;
using LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

[SuppressMessage("csharpsquid", "S2094b")]
#pragma warning disable MA0048
internal class NotificationsInfrastructureModule : Module
#pragma warning restore MA0048
{
    protected override void Load(ContainerBuilder builder)
    {
        // Each Add returns the chain, so all core services go through this one Singletons() call;
        // NotificationCenterClient and NotificationsCleanup pass singleInstance explicitly, and
        // the client also passes asSelf.
        builder.Singletons()
            .Add<UniqueMachineUserIdGenerator, IUniqueMachineUserIdGenerator>()
            .Add<NotificationCenterHistory, INotificationCenterHistory>()
            .Add<NotificationCenterClient, INotificationCenterClient>(asSelf: true, singleInstance: true)
            .Add<global::LorbeRel.Application.Notifications.NotificationTagAdapter, global::BrareVan.LorbeRel.Mqtt.Contracts.IMqttSubscriptionTagProvider>()
            .Add<NotificationsCleanup>(singleInstance: true)
            .Add<NotificationCenterPeriodicTaskDurationProvider, INotificationCenterPeriodicTaskDurationProvider>()
            .Add<InAppNotificationRepository, IInAppNotificationRepository>();
        
        RegisterNotificationTopicProviders(builder);
    }

    private static void RegisterNotificationTopicProviders(ContainerBuilder builder)
    {
        // Ten providers are added under the same INotificationSubscriptionTopicProvider service,
        // so a consumer that takes them as a collection gets every one of them; a new topic source
        // needs one more Add line here.
        builder.Singletons()
            .Add<AutoConnectTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<DefaultTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<PlatformTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<LanguageTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<FeatureConfigTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<InternetKillSwitchTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<KillSwitchTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<SplitTunnelingTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<MeshnetTagProvider, INotificationSubscriptionTopicProvider>()
            .Add<DarkWebMonitorTagProvider, INotificationSubscriptionTopicProvider>();
    }
}
