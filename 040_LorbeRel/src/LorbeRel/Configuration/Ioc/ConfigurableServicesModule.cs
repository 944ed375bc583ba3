/*
 * Registers the application's services, handlers, survey parts and dedicated-server components
 * with an Autofac container when the module is loaded. Most entries go through the Transients and
 * Singletons batch helpers, whose Add calls name one service interface or pass flags such as
 * asImplementedInterfaces, asSelf and lazy. The rest use Autofac's own RegisterType,
 * RegisterGeneric and RegisterInstance. Nothing is resolved here, so a missing constructor
 * dependency only shows when a type is first resolved.
 */
using Autofac;
using LorbeRel.Application.Handlers;
using LorbeRel.Application.Services;
using LorbeRel.Application.Services.Application;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.Services.Resiliency;
using LorbeRel.Application.Services.Resiliency.PopupReason;
using LorbeRel.Application.UIServices;
using LorbeRel.Application.UIServices.ConnectionRating;
using LorbeRel.Application.UIServices.EducationalMessage;
using LorbeRel.Application.UIServices.Resiliency;
using LorbeRel.Application.UIServices.SurveyEngine;
using Autofac.Builder;
using LorbeRel.Application.Services.SurveyEngine;
using LorbeRel.Application.Services.Notifications.Analytics.Connection;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.Services.UserJourney;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Services.UserJourney.CustomFlows;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Infrastructure.IP;
using LorbeRel.Application.UIServices.DedicatedServer;
using LorbeRel.Application.UIServices.MessageBoxes;
using LorbeRel.Infrastructure.DedicatedServers;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers;
using LorbeRel.Application.Services.LogCleanUp;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc;

public class ConfigurableServicesModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // ISilentServiceRestartChecker alone keys the first entry, while SilentServiceStarter is
        // exposed through the interfaces it implements. The three handlers pass no flags, so the
        // helper's defaults decide how they are exposed.
        builder.Transients(c => c
            .Add<SilentServiceRestartChecker, ISilentServiceRestartChecker>()
            .Add<SilentServiceStarter>(asImplementedInterfaces: true)
            .Add<ServiceStatusModalHandler>()
            .Add<ServiceUserChangedHandler>()
            .Add<EducationalMessageAbTestFirstLaunchedHandler>()
        );
       // SequentialTaskFactory and ServiceHealthChecker ask for both their interfaces and their
       // own class, so consumers may request either; the other entries each name one interface.
       builder.Singletons(c => c
            .Add<SequentialTaskFactory>(asImplementedInterfaces: true, asSelf: true)
            .Add<ServiceStatusNotifier, IServiceStatusNotifier>()
            .Add<ServiceStatusChangedPublisher>()
            .Add<ServiceHealthChecker>(asImplementedInterfaces: true, asSelf: true)
            .Add<ServicePopupReasonRecorder, IServicePopupReasonRecorder>()
            .Add<ServiceStateSnapshotReader, IServiceStateSnapshotReader>()
            .Add<ServicePopupAnalytics, IServicePopupAnalytics>()
        );

        // RegisterInstance keys this by its static type, TimeProvider, so any component taking a
        // TimeProvider gets the system clock. Because the last registration of a service is the
        // one Autofac resolves, a later registration can replace it.
        builder.RegisterInstance(TimeProvider.System).SingleInstance();

        builder.Singletons(c => c
            .Add<ServicePreferencesHandler>(asImplementedInterfaces: true, asSelf: true)
            .Add<AutoConnectPreferencesHandler, IAutoConnectPreferencesHandler>()
            // The user-change and service-status step that runs auto-connect (with Meshnet's and the
            // restart handlers) once a user is signed in and the service is ready.
            .Add<MeshnetAutoConnectSynchronizer>(asImplementedInterfaces: true)
            .Add<VpnConnectionAfterRestartService, IVpnConnectionAfterRestartService>()
            .Add<LastVpnStateResumer, ILastVpnStateResumer>()
            .Add<AppUptimeTracker>()
            .Add<ConnectionNotificationHandler>()
            .Add<TelioCriticalEventHandler>(lazy: true)
            .Add<ConnectionRatingService, IConnectionRatingService>()
            .Add<EducationalMessageService>()
        );

        // AsImplementedInterfaces exposes this and the next two presenters only through their
        // interfaces, so a request for the concrete class is not served. SingleInstance shares one
        // object per container.
        builder.RegisterType<FeedbackFormFlow>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<SurveyPresenter>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<SurveyToastPresenter>().AsImplementedInterfaces().SingleInstance();
        // One queue for the notification areas (login errors, connection rating, surveys).
        builder.RegisterType<BrareVan.UI.Aurora.Controls.Notifications.NotificationManager>().As<BrareVan.UI.Aurora.Controls.Notifications.INotificationManager>().SingleInstance();
        builder.RegisterType<SurveyFlow>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LorbeRel.Application.Services.SurveyEngine.SurveyEngine>().AsImplementedInterfaces().SingleInstance();
        // SurveySession is reachable only as ISurveySession, unlike its neighbours, which take all
        // their interfaces.
        builder.RegisterType<SurveySession>().As<ISurveySession>().SingleInstance();
        // Autofac closes this open generic for whichever IEventHandler<T> is requested, with one
        // instance per closed T. CoreModule registers AnalyticsEventHandler<> for the same open
        // service, so a collection resolve yields both.
        builder.RegisterGeneric(typeof(UserJourneyEventHandler<>)).As(typeof(BrareVan.Communication.InProcess.IEventHandler<>)).SingleInstance();
        builder.RegisterType<UserJourneyEventHandlerV2>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<SurveyStateStore>().AsImplementedInterfaces().SingleInstance();

        // DedicatedIpHandler and LogCleanUpService pass lazy: true. IspInformationProvider is also
        // exposed by its own class, and P2PTrafficStatusObserver passes no flags at all.
        builder.Singletons(c => c
            .Add<DedicatedIpHandler>(lazy: true)
            .Add<ConnectionAnalyticsVerifier, IConnectionAnalyticsVerifier>()
            .Add<IspInformationProvider>(asImplementedInterfaces: true, asSelf: true)
            // the start resolves it twice (state updates, reroute notice): one instance
            .Add<LorbeRel.Infrastructure.P2PTrafficStatusObserver>()
            .Add<UserLocationProvider>(asImplementedInterfaces: true)
            .Add<IpInfoAnalytics>(asImplementedInterfaces: true)
            .Add<MessageBoxesHandler, IMessageBoxesHandler>()
            .Add<LogCleanUpService>(asImplementedInterfaces: true, lazy: true)
            .Add<UserDedicatedServerFacade, IUserDedicatedServerFacade>()
            .Add<DedicatedServerRegistrationClient, IDedicatedServerRegistrationClient>()
            .Add<DeviceIdentityProvider, IDeviceIdentityProvider>()
            .Add<DedicatedServerDeviceRegistrar, IDedicatedServerDeviceRegistrar>()
            .Add<DedicatedServerServerConnectRelatedInfoFiller, IDedicatedServerServerConnectRelatedInfoFiller>()
            .Add<ConnectionNotificationsHelper, IConnectionNotificationsHelper>()
        );
    }
}
