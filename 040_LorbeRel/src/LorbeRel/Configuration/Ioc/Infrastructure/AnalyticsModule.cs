/*
 * Wires the analytics stack into the Autofac container when the module's Load runs. One fluent
 * chain registers settings, event senders, context initializers and setters, heartbeat parts, A/B
 * test initializers and the per-area analytics handlers. A second chain adds the data-consent
 * toggle controller and app analytics. Last, a decorator is placed over IBridaLiaAnalytics, so
 * that resolutions of that interface go through SanitizingBridaLiaAnalytics. The module only
 * declares registrations; Autofac builds the instances.
 */
using Autofac;
using Autofac.Core;
using LorbeRel.Application.Services.Notifications.Analytics;
using LorbeRel.Application.Services.Notifications.Analytics.Connection;
using LorbeRel.Application.UIServices.Settings.Analytics;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Infrastructure.Analytics;
using LorbeRel.Infrastructure.Analytics.ContextInitializers;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Infrastructure.Analytics.SubscriptionDetails;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using FendaTo.BridaLia;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

/// <summary>
/// As an Autofac module, its registrations take effect only once the module is passed to a
/// ContainerBuilder, for example through RegisterModule. Until then, none of these analytics types
/// can be resolved.
/// </summary>
internal class AnalyticsModule : Module
{
    /// <summary>
    /// Autofac calls this while the container is being built, so every registration must be made
    /// here. Registrations added after Build do not reach the built container.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // Two forms of Add appear. Add<TImpl, TService> names the service each implementation is
        // exposed as. BridaLiaAnalytics instead passes asImplementedInterfaces and asSelf by name,
        // so it can be requested both by its own type and by each interface it implements. If one
        // of those interfaces is IBridaLiaAnalytics, that is the registration the decorator at the
        // end wraps.
        builder.Singletons()
            .Add<AnalyticsSettingsProvider, IAnalyticsSettingsProvider>()
            .Add<BridaLiaDeveloperEvents, IBridaLiaDeveloperEvents>()
            .Add<BridaLiaDeveloperAnalytics, FendaTo.Core.Interfaces.IDeveloperAnalytics>()
            .Add<LorbeRel.Infrastructure.Analytics.ThreatProtectionAnalytics, LorbeRel.Core.Interfaces.Analytics.IThreatProtectionAnalytics>()
            .Add<BridaLiaAnalytics>(asImplementedInterfaces: true, asSelf: true)
            .Add<PurchasesAnalyticsRefresher>()
            .Add<AppAnalyticsInitializer>()
            .Add<NetworkAdapterContextInitializer>(null, true, true)
            .Add<LoginStateContextInitializer>()
            .Add<SubscriptionDetailsBuilder, ISubscriptionDetailsBuilder>()
            .Add<LorbeRelFendatoClient>()
            .Add<DataConsentService, IDataConsentService>()
            .Add<StartupAnalyticsHandler>()
            .Add<ActiveNetworkInterfaceContextSetter, IActiveNetworkInterfaceContextSetter>()
            .Add<PreferredLocationAnalyticsContextSetter, IPreferredLocationAnalyticsContextSetter>()
            .Add<ConnectionFlowAnalyticsContextInitializer>()
            .Add<SettingsAnalyticsHandler>()
            .Add<NotificationCenterAnalyticsEventHandler>()
            .Add<HeartbeatTaskProvider, IHeartbeatTaskProvider>()
            .Add<AnalyticsHeartbeatRunner, IAnalyticsHeartbeatRunner>()
            .Add<AnalyticsHeartbeatManager>()
            .Add<MaintenanceAnalyticsHandler>()
            .Add<UpdateInfoAnalyticsHandler>()
            .Add<ConnectAnalyticsHandler>()
            .Add<ConnectionAnalyticsVerifier, IConnectionAnalyticsVerifier>()
            .Add<OpenVpnAdapterAnalyticsHandler>()
            .Add<ScheduledStartAnalyticsHandler>()
            .Add<CalroRioProtocolRotationPriorityAbInitializer>()
            .Add<RouteReapplyAbInitializer>()
            .Add<AutomationDataContextProvider>(null, true, true)
            // the A/B test groups the onboarding (and the A/B initializers above) put the user in
            .Add<LorbeRel.Core.Interfaces.Analytics.AbGroupTesting.AnalyticsTestingManager, LorbeRel.Core.Interfaces.Analytics.AbGroupTesting.IAnalyticsTestingManager>()
            .Add<LorbeRel.Core.Interfaces.Analytics.AbGroupTesting.TestingGroupCalculator, LorbeRel.Core.Interfaces.Analytics.AbGroupTesting.ITestingGroupCalculator>()
            // the service-quality events (app start, heartbeat) the start and heartbeat send
            .Add<ServiceQualityEvents, IBridaLiaServiceQualityEvents>();

        // The settings screen's anonymous data toggle.
        builder.Singletons()
            .Add<LorbeRel.Application.Services.Analytics.UserDataPermissionController, IUserDataPermissionController>()
            .Add<AppAnalytics, IAppAnalytics>();

        // Autofac applies the decorator to every resolution of IBridaLiaAnalytics, so consumers
        // get SanitizingBridaLiaAnalytics wrapping the registered implementation. Nothing
        // asking for that interface reaches the undecorated instance.
        builder.RegisterDecorator<SanitizingBridaLiaAnalytics, IBridaLiaAnalytics>();
    }
}
