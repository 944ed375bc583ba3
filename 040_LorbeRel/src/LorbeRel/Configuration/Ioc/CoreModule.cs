using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using LorbeRel.Application.Services.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using LorbeRel.Application.Services.Notifications.Analytics;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.FileInteraction;
using LorbeRel.Configuration.Ioc.Core;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Shared.Extensions.Autofac;
using AppDeprecationService = LorbeRel.Application.Core.Services.Deprecation.AppDeprecationService;

namespace LorbeRel.Configuration.Ioc;

public class CoreModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Child modules load as part of this module, so their registrations are added whenever
        // CoreModule is registered.
        builder.Modules(c => c
            .Add<DnsModule>()
            .Add<ServersModule>()
            .Add<AutoConnectModule>()
            .Add<ThemeModule>()
            .Add<SettingsModule>()
            .Add<NotificationsModule>()
            .Add<MessagingBusModule>()
            .Add<LeapOnboardingModule>()
            .Add<PeriodicTasksModule>()
            .Add<SecurityScoreModule>()
        );

        // No lifetime is set, so Autofac's default of a new instance per dependency applies to
        // each AnalyticsEventHandler<T>, unlike the singleton handlers elsewhere.
        builder.RegisterGeneric(typeof(AnalyticsEventHandler<>)).As(typeof(BrareVan.Communication.InProcess.IEventHandler<>));

        // CyberSecManager passes lazy: false explicitly, while the others use the helper's
        // default.
        builder.Singletons(c => c
                .Add<CyberSecManager, ICyberSecManager>(lazy: false)
                .Add<RecentsManager, IRecentsManager, global::LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>()
                .Add<LocationNamesResource>(c => c.WithAutowiring())
                .Add<LocationNameTranslator, ILocationNameTranslator>()
                .Add<ServerDisplayNameFormatter, IServerDisplayNameFormatter>()
                .Add<LocationNameSearch, ILocationNameSearch>()
                .Add<FileIO, IFileIO>()
                .Add<DirectoryPathProvider, IDirectoryPathProvider>()
                .Add<AppDeprecationService, IAppDeprecationService>()
                .Add<global::LorbeRel.Application.Services.Notifications.Analytics.AuthAttemptRepository, global::LorbeRel.Application.Services.Notifications.Analytics.IAuthAttemptRepository>()
                .Add<global::LorbeRel.Application.Services.KillSwitch.KillSwitchSuspendService, global::LorbeRel.Core.Interfaces.KillSwitch.IKillSwitchSuspendService>()
                // also a user-change and user-status step: the breach scanner row follows the user
                .Add<global::LorbeRel.Application.Services.BreachScanner.BreachScannerManager, global::LorbeRel.Core.Interfaces.BreachScanner.IBreachScannerManager>(r => r
                    .As<global::LorbeRel.Core.Interfaces.Startup.IOnUserChange>()
                    .As<global::BrareVan.LorbeRel.Security.Contracts.Startup.IOnUserStatusChange>())
            );

        // A new provider per resolve; it is transient even though the system clock above is
        // shared.
        builder.Transients(c => c
            .Add<RealDateTimeProvider, IDateTimeProvider>()
        );

        RegisterUserSession(builder);
        RegisterSignIn(builder);

        // the password manager's install check and links the breach scanner and the dark web
        // monitor screens take (one manager each generation), and the UCP dark web monitor's state
        // (its manager, the indicator it drives)
        builder.Singletons(c => c
            .Add<global::LorbeRel.Application.Services.BreachScanner.RalreRaManager, global::LorbeRel.Core.Interfaces.BreachScanner.IRalreRaManager>()
            .Add<global::LorbeRel.Application.Services.DarkWebMonitor.RalreRaManager, global::LorbeRel.Core.Interfaces.DarkWebMonitor.IRalreRaManager>()
            .Add<global::LorbeRel.Application.Services.UcpDarkWebMonitor.DarkWebMonitorManager, global::LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IDarkWebMonitorManager>()
            .Add<global::LorbeRel.Application.Services.UcpDarkWebMonitor.DarkWebMonitorIndicatorResolver, global::LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IDarkWebMonitorIndicatorResolver>()
        );

        // the multi-email dark web monitor's manager (its subscriptions cache, and a
        // user-change step that tells its screens of the user's subscription)
        builder.Singletons(c => c
            .Add<global::LorbeRel.Application.Services.DarkWebMonitor.DarkWebMonitorManager>(asImplementedInterfaces: true)
            // the periodic product status check while a user is signed in (a user-change
            // step, and the handler of the statuses its checker announces)
            .Add<global::LorbeRel.Application.Services.UserProducts.UserProductStatusChecker, global::LorbeRel.Application.Services.UserProducts.IUserProductStatusChecker>()
            .Add<global::LorbeRel.Application.Services.UserProducts.UserProductStatusInitiator>(asImplementedInterfaces: true)
            // the daily analytics of the announced password manager status (the same kind of step)
            .Add<global::LorbeRel.Application.Services.UserProducts.EvriLix.EvriLixAnalyticHandler>(asImplementedInterfaces: true)
        );
    }

    /// <summary>
    /// The sign-in screen's services over the authorizer and the sign-in page opener; the handlers
    /// among them also take their login and network events.
    /// </summary>
    private static void RegisterSignIn(ContainerBuilder builder)
    {
        builder.Singletons(c => c
            .Add<global::LorbeRel.Application.UIServices.Login.AuthenticationFlowService>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.UserLoginService>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.LoginStateHandler>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.KillSwitchAuthState>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.LoginTroubleshootingModalPresenter>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.LoginNetworkPoller>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.LoginNetworkStateHandler>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.DeepLinkLoginHandler>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.UIServices.Login.NoNetRecoveryWaiter>(asImplementedInterfaces: true)
            .Add<global::LorbeRel.Application.ViewModels.Login.Notifications.LoginAlertsHandler>(asImplementedInterfaces: true)
        );
    }

    /// <summary>
    /// The signed-in user of both generations: the current user manager sets ICurrentUser and runs
    /// the IOnUserChange steps (one of them hands the user on to UserChangedEventsSink); the onboarding
    /// and the periodic synchronizer raise UserChanged, which the start hands to UserChangedEventsSink
    /// (IListenUserChanged, CurrentUser among them) and CurrentUserMonitor hands to the manager. AppStartStrategy starts the synchronizer itself, so it
    /// is not an IAfterStartup here.
    /// </summary>
    private static void RegisterUserSession(ContainerBuilder builder)
    {
        builder.RegisterType<global::LorbeRel.Core.Models.Users.CurrentUser>()
            .AsSelf().As<global::LorbeRel.Core.Interfaces.UserSession.IListenUserChanged>().SingleInstance();
        builder.Singletons(c => c
            .Add<global::BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser, global::BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser>()
            .Add<global::BrareVan.LorbeRel.Security.Contracts.DedicatedIp.UserDedicatedIpProvider, global::BrareVan.LorbeRel.Security.Contracts.DedicatedIp.IUserDedicatedIpProvider>()
            .Add<global::LorbeRel.Application.Services.UserSession.CurrentUserManager, global::LorbeRel.Core.Interfaces.UserSession.ICurrentUserManager>()
            .Add<global::BrareVan.LorbeRel.Infrastructure.States.StateRegistry, global::BrareVan.LorbeRel.Infrastructure.States.IStateRegistry>()
            .Add<global::LorbeRel.Application.Core.Services.UserSession.UserChangedEventsSink>()
            .Add<global::LorbeRel.Application.Core.Services.UserSession.UserDataSynchronizer>()
            .Add<global::LorbeRel.Application.Core.Services.UserSession.CurrentUserMonitor, global::LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup>()
            .Add<global::LorbeRel.Application.Core.Services.UserSession.UserChangedEventsSinkStep, global::LorbeRel.Core.Interfaces.Startup.IOnUserChange>()
            // The start's observer of the user's subscription: one instance, told of each user as a user-change step.
            .Add<global::LorbeRel.Application.Core.Services.Expiration.ExpiredMembershipObserver, global::LorbeRel.Core.Interfaces.Startup.IOnUserChange>(asSelf: true)
            .Add<global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.StayConnectedToVpnManager, global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IStayConnectedToVpnManager>()
            .Add<global::LorbeRel.Application.UIServices.MessageBoxes.StayConnectedToVpnPromptService, global::BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces.IStayConnectedToVpnPromptService>()
            // the VPN pause over the UI connection, and the transport of the UDP flavour of the WireGuard-based protocol
            .Add<global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.VpnConnectionPauseService, global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionPauseService>()
            .Add<global::BrareVan.LorbeRel.Vpn.Services.CalroRio.CalroRioTransportRotator, global::BrareVan.LorbeRel.Vpn.Services.CalroRio.ICalroRioTransportRotator>()
            .Add<global::BrareVan.LorbeRel.Security.Contracts.Authentication.LorbeRelAuthorizer, global::BrareVan.LorbeRel.Security.Contracts.Authentication.ILorbeRelAuthorizer>()
            .Add<global::BrareVan.LorbeRel.Security.Contracts.Authentication.IdentityResolver, global::BrareVan.LorbeRel.Security.Contracts.Authentication.IIdentityResolver>()
            .Add<global::BrareVan.LorbeRel.Security.Contracts.Authentication.UserDataRetriever, global::BrareVan.LorbeRel.Security.Contracts.Authentication.IUserDataRetriever>()
            .Add<global::LorbeRel.Application.Core.Services.Connection.ConnectionCompatibilityService, global::LorbeRel.Core.Interfaces.Connection.IConnectionCompatibilityService>()
            // Also the handler of the Legacy{Connection,Disconnect,Reconnect}Requested requests.
            .Add<global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.VpnConnectionController, global::BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionController>(asImplementedInterfaces: true)
        );
    }
}
