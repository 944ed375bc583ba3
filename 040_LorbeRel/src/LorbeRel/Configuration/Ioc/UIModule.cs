using Autofac;
using Autofac.Builder;
using Autofac.Integration.Mef;
using Caliburn.Micro;
using Liberation.Configuration;
using LorbeRel.Application.Core.Services.InAppNotifications;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.Services.Payments;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.ViewModels;
using LorbeRel.Application.Core.ViewModels.Deprecation;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Application.Core.ViewModels.InAppNotifications;
using LorbeRel.Application.Core.ViewModels.Loading;
using LoginViewModel = LorbeRel.Application.ViewModels.Login.LoginViewModel;
using LorbeRel.Application.Core.ViewModels.Map;
using LorbeRel.Application.Core.ViewModels.Meshnet;
using LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.Core.ViewModels.Meshnet.Lists;
using LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;
using LorbeRel.Application.Core.ViewModels.P2P;
using LorbeRel.Application.Core.ViewModels.PasswordChange;
using LorbeRel.Application.Core.ViewModels.Promos;
using LorbeRel.Application.Core.ViewModels.Resiliency;
using LorbeRel.Application.Core.ViewModels.Search;
using LorbeRel.Application.Core.ViewModels.ServerUnavailable;
using LorbeRel.Application.Core.ViewModels.Settings;
using LorbeRel.Application.Core.ViewModels.Settings.AdvancedSettings;
using LorbeRel.Application.ViewModels.Settings.AllowIncomingConnectionsBlock;
using LorbeRel.Application.Core.ViewModels.Settings.AppSelect;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Application.Core.ViewModels.Settings.BreachScanner;
using LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs;
using LorbeRel.Application.Core.ViewModels.Settings.CrossSellVpnApplication;
using LorbeRel.Application.ViewModels.Settings.KillSwitch;
using LorbeRel.Application.ViewModels.Settings.LocalNetworkBlock;
using LogoutViewModel = LorbeRel.Application.ViewModels.Settings.General.LogoutViewModel;
using LorbeRel.Application.ViewModels.Settings.MFA;
using LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend;
using SplitTunnelingViewModel = LorbeRel.Application.ViewModels.Settings.VpnConnection.SplitTunnelingViewModel;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Controls;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Application.Core.ViewModels.Status;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Application.Core.ViewModels.UserFeedback;
using LorbeRel.Application.Core.ViewModels.UserFeedback.Form;
using LorbeRel.Application.Core.ViewModels.UserFeedback.Form.Modal;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Payments;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.FeatureConfig;
using LorbeRel.Shared.AutoFac;
using LorbeRel.Application.Core.Services.MeshNet;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Interfaces.Startup;
using ISettingsBreadcrumb = LorbeRel.Core.Models.Settings.ISettingsBreadcrumb;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Features;
using LorbeRel.Application.ViewModels.SecurityScore.Overview;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings;
using MeshnetMyDevicesListViewModel = LorbeRel.Application.ViewModels.Meshnet.Lists.MeshnetMyDevicesListViewModel;
using ThreatProtectionLiteToggleViewModel = LorbeRel.Application.Core.ViewModels.ThreatProtection.ThreatProtectionLiteToggleViewModel;
using Countries = LorbeRel.Application.Services.Servers.Countries;
using SearchBarViewModel = LorbeRel.Application.ViewModels.Search.SearchBarViewModel;
using MyAccountViewModel = LorbeRel.Application.ViewModels.Settings.MyAccountViewModel;
using DiagnosticsViewModel = LorbeRel.Application.ViewModels.Settings.DiagnosticsViewModel;
using OtherAppsSettingsViewModel = LorbeRel.Application.ViewModels.Settings.OtherAppsSettingsViewModel;
using CrossSellVpnApplicationViewModel = LorbeRel.Application.ViewModels.Settings.Account.CrossSellVpnApplicationViewModel;
using ReferAFriendViewModel = LorbeRel.Application.ViewModels.Settings.ReferAFriend.ReferAFriendViewModel;
using InternetKillSwitchSettingsViewModel = LorbeRel.Application.ViewModels.Settings.KillSwitch.InternetKillSwitchSettingsViewModel;
using AutoConnectSettingViewModel = LorbeRel.Application.ViewModels.Settings.Connection.AutoConnectSettingViewModel;
using MeshnetExternalDevicesListViewModel = LorbeRel.Application.ViewModels.Meshnet.Lists.MeshnetExternalDevicesListViewModel;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Application.ViewModels.InAppNotifications;
using SecurityScoreWizardConductorViewModel = LorbeRel.Application.ViewModels.SecurityScore.Wizard.SecurityScoreWizardConductorViewModel;
using KillSwitchWizardViewModel = LorbeRel.Application.ViewModels.SecurityScore.Wizard.KillSwitchWizardViewModel;
using VpnConnectionViewModel = LorbeRel.Application.ViewModels.SecurityScore.Features.VpnConnectionViewModel;
using BugReportViewModel = LorbeRel.Application.ViewModels.UserFeedback.Form.Modal.BugReportViewModel;
using BreachScannerViewModel = LorbeRel.Application.ViewModels.BreachScanner.BreachScannerViewModel;
using BreachScannerTabViewModel = LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabViewModel;
using SettingsViewModel = LorbeRel.Application.ViewModels.Settings.SettingsViewModel;
using MeshnetViewModel = LorbeRel.Application.ViewModels.DashboardOld.Meshnet.MeshnetViewModel;
using MeshnetTabContainerViewModel = LorbeRel.Application.ViewModels.Meshnet.MeshnetTabContainerViewModel;
using FeedbackModalViewModel = LorbeRel.Application.ViewModels.BugReport.BugReportContainerViewModel;
using SidePanelConnectToFastestViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.QuickConnectViewModel;
using AdvancedSettingsViewModel = LorbeRel.Application.ViewModels.Settings.Connection.ConnectionSettingsViewModel;
using ISettingsTab = LorbeRel.Application.ViewModels.Settings.ISettingsTab;
using ThreatProtectionConductorViewModel = LorbeRel.Application.ViewModels.ThreatProtection.StartScreen.ThreatProtectionStartScreenViewModel;
using ThreatProtectionViewModel = LorbeRel.Application.ViewModels.ThreatProtection.Cards.ThreatProtectionCardsViewModel;
using WebActivityViewModel = LorbeRel.Application.ViewModels.ThreatProtection.Features.Web.ThreatProtectionWebScreenViewModel;
using FileActivityViewModel = LorbeRel.Application.ViewModels.ThreatProtection.Features.Files.ThreatProtectionFilesScreenViewModel;
using TrustedWifiBoxViewModel = LorbeRel.Application.ViewModels.Settings.Connection.TrustedWifiViewModel;
using MeshnetAcceptInviteModalContainerViewModel = LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal.MeshnetAcceptInviteModalViewModel;
using MeshnetTrafficRoutingListViewModel = LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting.MeshnetMyTrafficRoutingListViewModel;
using MeshnetDevicesViewModel = LorbeRel.Application.ViewModels.Meshnet.MeshnetDevicesViewModel;
using ServerListViewModel = LorbeRel.Application.ViewModels.Servers.ServerList.ServerListViewModel;
using LanguageButtonViewModel = LorbeRel.Application.ViewModels.LanguageControl.LanguageButtonViewModel;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.ViewModels.Login.Notifications;
using LorbeRel.Application.ViewModels.SidePanel.Connection;
using LorbeRel.Core.Interfaces.ThreatProtection;
using ConnectionStates = LorbeRel.Application.ViewModels.Connection.States;
using DashboardStates = LorbeRel.Application.ViewModels.Dashboard.Connection.States;
// The settings screen's theme and data parts, the ones its view model (033) takes.
using AppThemeViewModel = LorbeRel.Application.ViewModels.Settings.AppThemeViewModel;
using AnonymousDataControlViewModel = LorbeRel.Application.ViewModels.Settings.AnonymousDataControlViewModel;

namespace LorbeRel.Configuration.Ioc
{
    /// <summary>
    /// An Autofac module: registering it with RegisterModule makes Autofac call Load with the
    /// builder being filled. Being sealed, its set of registrations can only be changed here, not
    /// by overriding Load in a subclass.
    /// </summary>
    public sealed class UIModule : Module
    {
        /// <summary>
        /// Runs once while the container is being built, before anything is resolved from it.
        /// Nothing here builds a view model; it only records how each one is to be built, so a
        /// constructor that throws shows up at the first resolve of that type, not at this point.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // The base module's Load runs first, so anything it records comes before this module's
            // entries. For a service registered more than once, Autofac gives a single resolve the
            // last registration, so entries made after it take precedence.
            base.Load(builder);
            // Every registration this module makes goes through this one call, so the order inside
            // RegisterViewModels is the order the container sees.
            RegisterViewModels(builder);
        }

        /// <summary>
        /// Registers in a fixed order: page resolvers, shell, main-screen parts, search, modals and
        /// feedback, then the area helpers, then the status box, status views and map services.
        /// Order matters in two ways in Autofac: a collection of one service lists its
        /// registrations in the order they were made, and a single resolve of a service registered
        /// more than once returns the last one. Moving a block can therefore reorder a set such as
        /// IOnUserChange or ISettingsTab, or change which implementation a consumer of a single
        /// service receives.
        /// </summary>
        private void RegisterViewModels(ContainerBuilder builder)
        {
            // The order page and in-app notification page resolvers go first. Autofac resolves
            // lazily, so placing them before the view models that take them is not needed for
            // those view models to find them; it only fixes their place among any other
            // registrations of the same interfaces.
            RegisterPageResolvers(builder);

            // One registration exposed both as ShellViewModel and as IShellViewModel, so with
            // SingleInstance both services give the same object. Its mainScreen argument is
            // supplied through WithFeatureConfigResolvedType, which is handed the
            // MainScreenTabViewModel and MapContainerViewModel types and the
            // FeatureConfigConsts.MenuBarEnabled key; which of the two the shell is given depends
            // on that extension and the value of that setting. MainScreenTabViewModel is added as
            // IMainScreen<Screen> just below.
            builder.RegisterType<ShellViewModel>()
                .WithFeatureConfigResolvedType<ShellViewModel, ConcreteReflectionActivatorData, SingleRegistrationStyle, IMainScreen<Screen>>(
                    typeof(MainScreenTabViewModel), typeof(MapContainerViewModel), FeatureConfigConsts.MenuBarEnabled, "mainScreen")
                .AsSelf()
                .As<IShellViewModel>()
                .SingleInstance();

            // The one-shot gate the shell releases once it is shown.
            builder.RegisterType<LorbeRel.Application.Services.Application.AppReadyWaiter>().As<IAppReadyWaiter>().SingleInstance();

            // The side panel, servers and main-screen parts, one instance each.
            // MapContainerViewModel joins the IMainScreenTab set, as do the settings overview, the
            // security score container, the Meshnet main window container and the dark web monitor
            // host registered later. MainScreenTabViewModel is the one added as
            // IMainScreen<Screen>, the service named in the shell's registration.
            builder.Singletons()
                .Add<SidePanelViewModel>()
                .Add<ServersViewModel>()
                .Add<MapContainerViewModel, IMainScreenTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Upsell.SailyBannerViewModel>(null, false, true, false)
                .Add<MainScreenNavigationViewModel>(null, false, true, false)
                .Add<MainScreenTabViewModel, IMainScreen<Screen>>(null, false, true, false);
            // The map tab's side panel and the card-expiry alert; each hosting screen conducts a
            // card-expiry warning of its own.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Dashboard.ServerPanelViewModel>()
                .Add<LorbeRel.Application.UIServices.Expiration.CreditCardExpirationAlertController, LorbeRel.Application.UIServices.Expiration.ICreditCardExpirationAlertController>();
            builder.Transients().Add<LorbeRel.Application.ViewModels.Expiration.CreditCardExpirationViewModel>();

            // One MapViewModel serves both as itself and as an IAfterStartup step, so the startup
            // step and the map view are the same object. Its countries argument is bound through
            // WithResolvedParameter to the Countries type (the alias for
            // Application.Services.Servers.Countries) with the key "Countries".
            // PropertiesAutowired then sets its settable properties whose types the container can
            // supply, after the constructor has run.
            builder.RegisterType<MapViewModel>()
                .PropertiesAutowired()
                .WithResolvedParameter("countries", typeof(Countries), "Countries")
                .AsSelf()
                .As<LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>()
                .SingleInstance();

            // Registered with no As call, so Autofac exposes it only under its own type; a
            // consumer asking for an interface it implements does not get it from this
            // registration.
            builder.RegisterType<SearchServersFilter>().SingleInstance();
            // Exposed only as SettingsNavigator. Naming a service with As stops Autofac from
            // exposing the concrete type as well, so this registration does not serve
            // SettingsTabViewModel by its own type; that would need AsSelf.
            builder.RegisterType<SettingsTabViewModel>().As<SettingsNavigator>().SingleInstance();
            // One localization provider for every consumer of this ITranslationProvider. The
            // registration below is a different TranslationProvider type behind a different
            // ITranslationProvider interface, so the two are separate singletons and neither
            // stands in for the other.
            builder.RegisterType<TranslationProvider>().As<ITranslationProvider>().SingleInstance();
            // The current screens (033) take the localization library's ITranslationProvider, which
            // 033's weak-event TranslationProvider implements.
            builder.RegisterType<LorbeRel.Application.UIServices.Localization.TranslationProvider>()
                .As<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>().SingleInstance();

            // SearchBarViewModel is the alias for ViewModels.Search.SearchBarViewModel; as a
            // singleton, every view that takes it shares one search box and whatever it holds.
            builder.RegisterType<SearchBarViewModel>()
                .SingleInstance();

            // Each WithResolvedParameter call names one constructor parameter (countries, servers,
            // cities) with a Current<> wrapper type and a key string. Renaming a constructor
            // parameter without changing its string here would leave that parameter without this
            // binding.
            builder.RegisterType<SearchResultsViewModel>()
                .WithResolvedParameter("countries", typeof(Current<ICountriesServerGroups>), "CurrentCountries")
                .WithResolvedParameter("servers", typeof(Current<IServers>), "CurrentServers")
                .WithResolvedParameter("cities", typeof(Current<ICitiesServerGroups>), "CurrentCities")
                .SingleInstance();

            // Modal, service-state and feedback screens, one instance each. FeedbackModalViewModel
            // is the alias for BugReport.BugReportContainerViewModel. The
            // AlreadySentWarningViewModel here is the one from the imported UserFeedback
            // namespaces; the block below registers the separate BugReport type of the same short
            // name, so there are two unrelated singletons.
            builder.Singletons()
                .Add<P2PModalViewModel>()
                .Add<ReconnectModalViewModel>()
                .Add<ReconnectTrayViewModel>()
                .Add<ServiceFailureViewModel>()
                .Add<ServicePendingRestartViewModel>()
                .Add<FeedbackMainScreenButton>(null, true, false, false)
                .Add<UserFeedbackControlsContainerViewModel>()
                .Add<UserFeedbackViewModel>()
                .Add<FeedbackButtonViewModel>()
                .Add<FeedbackModalViewModel>()
                .Add<BugReportViewModel>()
                .Add<SceenshotAttachmentViewModel>()
                .Add<SendingLogsViewModel>()
                .Add<FeedbackSentViewModel>()
                .Add<AlreadySentWarningViewModel>()
                .Add<FeedbackErrorViewModel>()
                // The current deprecated-app screen (033's: the deprecation modal shows it, the shell
                // checks for it), one instance, so the update events reach the screen shown.
                .Add<LorbeRel.Application.ViewModels.Deprecation.AppDeprecatedViewModel>();

            // the report-a-problem dialog (CommonDialogProvider -> UserFeedbackService) with
            // the screens it conducts, and the bug report manager and help desk service that send it;
            // the service is built with the container, so the main screen's report-a-problem entry
            // (FeedbackMainScreenButton's ShowFeedbackModalMessage) finds it subscribed
            builder.Singletons()
                .Add<LorbeRel.Application.UIServices.UserFeedback.UserFeedbackService, LorbeRel.Application.UIServices.UserFeedback.IUserFeedbackService>(null, false, true, true)
                .Add<LorbeRel.Application.ViewModels.BugReport.BugReportFormViewModel>()
                .Add<LorbeRel.Application.ViewModels.BugReport.ReportSentSuccessfullyViewModel>()
                .Add<LorbeRel.Application.ViewModels.BugReport.AlreadySentWarningViewModel>()
                .Add<LorbeRel.Application.ViewModels.BugReport.Attachments.ScreenshotAttachmentViewModel>()
                .Add<LorbeRel.Application.ViewModels.UserFeedback.ScreenshotAttachmentViewModel>()
                .Add<LorbeRel.Application.Services.BugReport.BugReportManager, LorbeRel.Core.Interfaces.BugReport.IBugReportManager>()
                .Add<LorbeRel.Application.Services.HelpDesk.HelpDeskService, LorbeRel.Core.Interfaces.HelpDesk.IHelpDeskService>();

            // The Threat Protection settings screen, one instance, served only under its own type.
            builder.RegisterType<ThreatProtectionSettingsViewModel>().SingleInstance();

            // The helpers from here on run after the shell and feedback entries and before the
            // status box. Autofac lists a service's registrations in the order made, so among the
            // types registered with an explicit As<IOnUserChange>, the IOnUserChange set holds
            // MyAccountViewModel (from this call) before SidePanelServersViewModel (from
            // RegisterServersViewModels), and both before StatusBoxContainerViewModel (registered
            // after these calls).
            RegisterSettingsViewModel(builder);
            // Login, loading, the troubleshooting modal, the authentication errors repository and
            // the language button.
            RegisterAuthViewModels(builder);
            RegisterHeadersViewModels(builder);
            // Includes the INotificationManager registration that chooses between action center
            // toasts and the tray icon on first resolve.
            RegisterTrayViewModels(builder);
            RegisterPasswordChangeViewModels(builder);
            RegisterPrommingViewModels(builder);
            // Server list, quick-connect, search sources and connection-state services; it runs
            // after the settings helper, so its IOnUserChange member comes after the settings ones
            // in that set.
            RegisterServersViewModels(builder);
            RegisterInAppNotificationsViewModels(builder);
            // Ends by pulling in MeshnetModule and FileSharingModule, so their registrations come
            // after everything registered before this call and before the status box and map
            // entries below.
            RegisterMeshnetViewModels(builder);

            // Registered both as itself and as IOnUserChange. A consumer of every
            // IOnUserChange receives this same singleton among the others.
            builder.RegisterType<StatusBoxContainerViewModel>()
                .AsSelf()
                .As<IOnUserChange>()
                .SingleInstance();

            // The VPN status views and the in-app notification details container, one instance
            // each and shared by every consumer.
            builder.Singletons()
                .Add<VpnStatesStatusViewModel>()
                .Add<InactiveStatusViewModel>()
                .Add<NeverSubscribedStatusViewModel>()
                .Add<ConnectedStatusViewModel>()
                .Add<ConnectingStatusViewModel>()
                .Add<InAppNotificationDetailsContainerViewModel>()
                .Add<DisconnectedStatusViewModel>();

            // PausedStatusViewModel, SidePanelConnectToFastestViewModel and
            // TrayPopupConnectButtonViewModel all bind standardServers the same way, to
            // Current<IServerGroup> with the key "CurrentStandardServers"; changing how the
            // standard servers are supplied means changing all three registrations.
            builder.RegisterType<PausedStatusViewModel>()
                .WithResolvedParameter("standardServers", typeof(Current<IServerGroup>), "CurrentStandardServers")
                .SingleInstance();

            // One trusted Wi-Fi status view, shared under its own type.
            builder.RegisterType<TrustedWifiStatusViewModel>()
                .SingleInstance();

            // No lifetime is set, so Autofac's default applies: a new RatingElementViewModel for
            // each resolve, and each consumer holds its own.
            builder.RegisterType<RatingElementViewModel>();

            // The map tab's map and the old dashboard's mini map: the pins (one instance, also the
            // handler of the server list and VPN state messages), their map items clustered per
            // zoom level, the map's configuration, clusters and zoom levels, and the app's
            // deactivation and shutdown events.
            builder.Singletons()
                .Add<LorbeRel.Application.Services.Map.PinsService, LorbeRel.Application.Services.Map.IPinsService>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.Map.MapItemProvider, LorbeRel.Application.UIServices.Map.Abstractions.IMapItemProvider, LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>()
                .Add<LorbeRel.Application.UIServices.Map.MapConfigurationProvider, LorbeRel.Application.UIServices.Map.Abstractions.IMapConfigurationProvider>()
                .Add<LorbeRel.Application.UIServices.Map.LocalZoomLevelScalingRepository, LorbeRel.Application.UIServices.Map.Abstractions.IZoomLevelScalingRepository>()
                .Add<LorbeRel.Application.UIServices.Map.MercatorMapItemLocationRepository, LorbeRel.Application.UIServices.Map.Abstractions.IMapItemLocationRepository>()
                .Add<LorbeRel.Application.UIServices.Map.ClusterInfoProvider, LorbeRel.Application.UIServices.Map.Abstractions.IClusterInfoProvider>()
                .Add<LorbeRel.Application.UIServices.Map.ClusterConfigurationRemoteRepository, LorbeRel.Application.UIServices.Map.Abstractions.IClustersConfigurationRemoteRepository>()
                .Add<LorbeRel.Application.UIServices.Map.ClusterConfigurationFileRepository, LorbeRel.Application.UIServices.Map.Abstractions.IClustersConfigurationRepository>()
                .Add<LorbeRel.Application.UIServices.Map.ClusterConfigurationJsonFile, LorbeRel.Application.UIServices.Map.Abstractions.IClusterConfigurationFile>()
                .Add<LorbeRel.Application.UIServices.Map.Abstractions.ClusterInfoFileDownloader, LorbeRel.Application.UIServices.Map.Abstractions.IClusterInfoFileDownloader>()
                .Add<LorbeRel.Application.ViewModels.Map.MiniMapViewModel, LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>(null, false, true, false)
                .Add<LorbeRel.Application.Core.Services.Application.ApplicationEvents, LorbeRel.Core.Interfaces.Application.IApplicationEvents>();
        }

        /// <summary>
        /// Registers the side panel's server views, the quick-connect parts, the server list with
        /// its providers and search sources, the connection-state services and the dedicated IP and
        /// preferred-location helpers. Two pairs named ConnectionStateService and
        /// ConnectionStateResolver appear here, one from UIServices.Connection.State and one from
        /// ViewModels.Connection.Dashboard.Services.State; they are distinct types behind distinct
        /// interfaces, so each pair is its own set of singletons and a consumer gets whichever its
        /// constructor's interface names.
        /// </summary>
        private void RegisterServersViewModels(ContainerBuilder builder)
        {
            // As with the status box container, the same instance also joins the
            // IOnUserChange set.
            builder.RegisterType<SidePanelServersViewModel>().AsSelf().As<IOnUserChange>().SingleInstance();

            // SidePanelConnectToFastestViewModel is the alias for
            // SidePanel.Connection.QuickConnectViewModel; its standardServers binding matches the
            // paused status view's and the tray connect button's.
            builder.RegisterType<SidePanelConnectToFastestViewModel>()
                .WithResolvedParameter("standardServers", typeof(Current<IServerGroup>), "CurrentStandardServers")
                .SingleInstance();

            // The side panel's elements view, one shared instance.
            builder.RegisterType<SidePanelElementsViewModel>().SingleInstance();

            // The quick-connect box's parts, and the server list screen.
            builder.Singletons()
                .Add<ConnectionIconViewModel>()
                .Add<ConnectionStatusViewModel>()
                .Add<PauseConnectionViewModel>()
                .Add<AutoConnectionViewModel>()
                .Add<ServerListViewModel>();

            // The server list's sources, in list order: VPN servers, then Meshnet devices. Each is
            // also its own event handler, so the one instance serves the list and the events.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ServerListProvider, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTargetProvider>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.MeshnetDeviceListProvider, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTargetProvider>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.MeshnetContext, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IMeshnetContext>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.VpnUiConnectionParametersBuilder, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IUiConnectionParametersBuilder<LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget>>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.CountryAliasProvider, LorbeRel.Application.ViewModels.Servers.ServerList.ICountryAliasProvider>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ServerListDataTemplateSelector>()
                .Add<LorbeRel.Application.ViewModels.Settings.DedicatedIpUpsellViewModel>();
            // The grouped items of one list, built for the list that takes them.
            builder.RegisterType<LorbeRel.Application.ViewModels.Servers.ServerList.ConnectionTargetGroupedObservableCollection>();
            // The UI connection-state service and its resolver, the connection pause timer, the IP
            // and ISP info (also added as an IAfterStartup step), the preferred-location query
            // helper and the dedicated IP helpers and fetcher, one instance each.
            builder.Singletons()
                .Add<LorbeRel.Application.UIServices.Connection.State.ConnectionStateService, LorbeRel.Application.UIServices.Connection.State.IConnectionStateService>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.Connection.State.ConnectionStateResolver, LorbeRel.Application.UIServices.Connection.State.IConnectionStateResolver>()
                .Add<LorbeRel.Application.UIServices.Connection.ConnectionPauseTimerService, LorbeRel.Core.Interfaces.Connection.IConnectionPauseTimerService>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.Dashboards.IpInfo.IPAndIspInfo, LorbeRel.Application.UIServices.Dashboards.IpInfo.IIPAndIspInfo, LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.Settings.PreferredLocationQueryHelper, LorbeRel.Application.UIServices.Settings.IPreferredLocationQueryHelper>()
                .Add<LorbeRel.Application.ViewModels.DedicatedIp.Helpers.DedicatedIPViewModelHelper, LorbeRel.Application.ViewModels.DedicatedIp.Helpers.IDedicatedIPViewModelHelper>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.DedicatedIPServerListFetcher, LorbeRel.Application.ViewModels.Servers.ServerList.IDedicatedIPServerListFetcher>();

            // The search overlay's sources (VPN servers, dedicated servers, Meshnet devices, in
            // that order) and their grouped list, which the onboarding's connection step and the
            // specific-location chooser show; the dashboard's connection state they read; the
            // dedicated IP banners, the dedicated server tab and the preferred-location settings'
            // helpers; the IP/ISP status' stopwatch and timer.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.SearchServerListProvider, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.ISearchOverlayConnectionTargetProvider>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.SearchDedicatedServerListProvider, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.ISearchOverlayConnectionTargetProvider>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.SearchMeshnetDeviceListProvider, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.ISearchOverlayConnectionTargetProvider>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.SearchConnectionTargetGroupedObservableCollection>()
                .Add<LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State.ConnectionStateService, LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State.IConnectionStateService>()
                .Add<LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State.ConnectionStateResolver, LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State.IConnectionStateResolver>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ConnectionTargetSearchFilter, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTargetSearchFilter>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.CurrentServerConnectedRepository, LorbeRel.Application.ViewModels.Servers.ServerList.ICurrentServerConnectedRepository>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ServerListSearchComparableProvider>(null, true, true, false)
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater.ServerListProviderUpdater, LorbeRel.Application.ViewModels.Servers.ServerList.ListProviderUpdater.IServerListProviderUpdater>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ServerListGrouping, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IServerListGrouping>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.CalroRioObfuscatedTabSourceHelper, LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.ICalroRioObfuscatedTabSourceHelper>()
                .Add<LorbeRel.Application.ViewModels.Servers.ServerList.ServerListSortViewModel>()
                .Add<LorbeRel.Application.ViewModels.DedicatedIp.Helpers.DedicatedIPBannersHelper, LorbeRel.Application.ViewModels.DedicatedIp.Helpers.IDedicatedIPBannersHelper>()
                .Add<LorbeRel.Application.ViewModels.DedicatedServers.Helpers.DedicatedServerViewModelHelper, LorbeRel.Application.ViewModels.DedicatedServers.Helpers.IDedicatedServerViewModelHelper>()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation.SpecificLocationChooser, LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation.ISpecificLocationChooser>()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation.SpecificLocationModalViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation.SpecificLocationConnectionTargetGroupedObservableCollection>()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation.SpecificLocationSortViewModel>()
                .Add<LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers.StopwatchWrapper, LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers.IStopwatch>()
                .Add<LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers.TimerProvider, LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers.ITimerProvider>();
            // Two upsell view models with the same short name, from the VpnConnection and
            // Connection namespaces. Both are per resolve, so each screen that takes one gets its
            // own.
            builder.Transients()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.PreferredLocationDedicatedIpUpsellViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.Connection.PreferredLocationDedicatedIpUpsellViewModel>();
            // the side panel's server list (an IOnUserChange step) maps list elements back
            // to their rows through this.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Common.Lists.DataContextService, LorbeRel.Application.ViewModels.Common.Lists.IDataContextService>();
        }

        /// <summary>
        /// Registers the settings tabs and their parts, the breach scanner screens, the security
        /// score screens and wizard pages, and the Threat Protection services, clients and state
        /// machine. Within this module the ISettingsTab set is, in registration order,
        /// AdvancedSettingsViewModel (ConnectionSettingsViewModel), KillSwitchSettingsViewModel,
        /// SplitTunnelingSettingsViewModel, GeneralSettingsViewModel and AccountSettingsViewModel.
        /// The open generic ThreatProtectionTimerService gives one singleton per closed type:
        /// IThreatProtectionTimerService&lt;A&gt; and &lt;B&gt; are two instances, and repeated
        /// resolves of &lt;A&gt; return the same one.
        /// </summary>
        private void RegisterSettingsViewModel(ContainerBuilder builder)
        {
            // One singleton serves three roles: itself, a user-change listener and a settings breadcrumb screen.
            builder.RegisterType<MyAccountViewModel>().AsSelf().As<IOnUserChange>().As<ISettingsBreadcrumb>().SingleInstance();
            
            // The connection, kill switch and split tunneling tabs and their parts. Two
            // SplitTunnelingViewModel types appear in this method: the fully qualified
            // SplitTunneling one here, and the alias for VpnConnection.SplitTunnelingViewModel
            // added further down; each is its own singleton.
            builder.Singletons()
                .Add<AdvancedSettingsViewModel, ISettingsTab>(null, false, true, false)
                .Add<CustomDnsSettingViewModel>()
                .Add<KillSwitchSettingsViewModel, ISettingsTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.SplitTunneling.SplitTunnelingSettingsViewModel, ISettingsTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.SplitTunneling.SelectedAppsViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.SplitTunneling.SplitTunnelingViewModel>();

            // The settings screen: a footer tab of the main screen (reached by "/Main/settings/...")
            // and the tab activator of the settings navigator.
            builder.RegisterType<LorbeRel.Application.ViewModels.Settings.SettingsOverviewViewModel>()
                .AsSelf()
                .As<IMainScreenTab>()
                .As<BrareVan.LorbeRel.Shell.Abstractions.Settings.ISettingsActivator>()
                .SingleInstance();
            
            // The General tab (log out among its parts) and the parts it hosts.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Settings.General.GeneralSettingsViewModel, ISettingsTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Expiration.CreditCardExpirationViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.General.AppLanguageViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.General.BackgroundProcessViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.General.MeshnetSettingsViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.General.AppThemeViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.General.DiagnosticsViewModel>();

            // My account: the Account tab (the "account" settings key) and the parts it hosts, the
            // user's parts told of the user as user-change steps.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Settings.Account.AccountSettingsViewModel, ISettingsTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.Account.MfaViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.Account.QrCodeViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.Account.SubscriptionActionViewModel, IOnUserChange>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.Account.BillingAlertViewModel, IOnUserChange>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.Account.UserActionViewModel, IOnUserChange>(null, false, true, false)
                .Add<LorbeRel.Application.Services.Settings.BillingAlertService, BrareVan.LorbeRel.Shell.Abstractions.IBillingAlertService>()
                .Add<LorbeRel.Application.Services.Settings.BillingAlertUtmDecorator, BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models.IBillingAlertUtmDecorator>();

            // The breach scanner screens are registered from within the settings area, between the
            // account block and the shared settings parts.
            RegisterBreachScannerViewModels(builder);

            // Shared settings parts, one instance each. AppThemeViewModel and DiagnosticsViewModel
            // here are the aliases for Settings.AppThemeViewModel and
            // Settings.DiagnosticsViewModel, not the General ones above.
            // CrossSellVpnApplicationViewModel is the Account one, distinct from the
            // CrossSellVpnApplication type registered at the end of RegisterMeshnetViewModels;
            // QrCodeViewModel here likewise differs from Account.QrCodeViewModel and
            // CrossSellVpnApplication.QrCodeViewModel.
            builder.Singletons()
                .Add<MFAViewModel, IOnUserChange>(null, false, true, false)
                .Add<LogoutViewModel, IOnUserChange>(null, false, true, false)
                .Add<ThreatProtectionLiteToggleViewModel>()
                .Add<DNSFilteringToggleViewModel>()
                .Add<AppThemeViewModel>()
                .Add<DiagnosticsViewModel>()
                .Add<AnonymousDataControlViewModel>()
                .Add<OtherAppsSettingsViewModel, ISettingsBreadcrumb>(null, false, true, false)
                .Add<QrCodeViewModel>()
                .Add<CrossSellVpnApplicationViewModel>()
                .Add<SplitTunnelingViewModel>(null, false, true, false)
                .Add<ReferAFriendViewModel, IOnUserChange>(null, false, true, false)
                .Add<KillSwitchSettingsContainerViewModel, ISettingsBreadcrumb>(null, false, true, false);
            
            // A new AppSelectViewModel for each resolve, unlike the singletons around it.
            builder.Transients()
                .Add<AppSelectViewModel>();
            
            // SettingsViewModel (ViewModels.Settings.SettingsViewModel) is one instance shared as
            // itself and as ISettingsBreadcrumb. Its appVersion value is computed by
            // SandboxAssembliesCache.EntryAssemblyVersion() when this module loads, not when the
            // view model is built, and "appVersion" must match the constructor's parameter name
            // for Autofac to pass it.
            builder.RegisterType<SettingsViewModel>()
                .WithParameter("appVersion", SandboxAssembliesCache.EntryAssemblyVersion())
                .As<ISettingsBreadcrumb>().AsSelf().SingleInstance();
            
            // Types added as ISecurityFeatureViewModel or IWizardPageViewModel join sets of that
            // interface. A consumer of the whole set gets every member registered here.
            // The Threat Protection tab and its screens are ThreatProtectionModule's.
            builder.Singletons()
                .Add<ThreatProtectionOnboardingViewModel>()
                .Add<DisclaimerScreenViewModel>()
                .Add<DeprecatedScreenViewModel>()
                .Add<DisclaimerViewModel>()
                .Add<SecurityScoreContainerViewModel, IMainScreenTab>(null, false, true, false)
                .Add<SecurityScoreConductorViewModel>()
                .Add<SecurityScoreWizardConductorViewModel>()
                .Add<SecurityScoreViewModel>()
                .Add<VpnConnectionViewModel, ISecurityFeatureViewModel>(null, false, true, false)
                .Add<MFAFeatureViewModel, ISecurityFeatureViewModel>(null, false, true, false)
                .Add<ThreatProtectionScoreViewModel, ISecurityFeatureViewModel>(null, false, true, false)
                .Add<VpnConnectionWizardViewModel, IWizardPageViewModel>(null, false, true, false)
                .Add<ThreatProtectionWizardViewModel, IWizardPageViewModel>(null, false, true, false)
                .Add<MFAWizardViewModel, IWizardPageViewModel>(null, false, true, false)
                .Add<KillSwitchWizardViewModel, IWizardPageViewModel>(null, false, true, false)
                .Add<InternetKillSwitchViewModel, ISecurityFeatureViewModel>(null, false, true, false)
                .Add<DarkWebMonitorViewModel, ISecurityFeatureViewModel>(null, false, true, false)
                .Add<DarkWebMonitorWizardViewModel, IWizardPageViewModel>(null, false, true, false);
            
            // What the Threat Protection tab checks and starts before it shows.
            builder.Singletons()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionAvailabilityCheck, IThreatProtectionAvailabilityCheck>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionPrelauncher, IThreatProtectionPrelauncher>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionStateController, IThreatProtectionInitiator, IThreatProtectionStateSynchronizer>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionResiliency, IOnUserChange, IThreatProtectionResiliency>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Pause.ThreatProtectionPauseHelper, LorbeRel.Application.UIServices.ThreatProtection.Pause.IThreatProtectionPauseHelper>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.FileProtection.FileProtectionManager, IFileProtectionManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Web.WebProtectionManager, IWebProtectionManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.FileProtection.FileProtectionService, LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection.IFileProtectionService>()
                .Add<LorbeRel.Application.Core.Services.ThreatProtection.UrlProtection.UrlProtectionService, IWebProtectionService>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.VulnerabilityDetection.VulnerabilityDetectionManager, IVulnerabilityDetectionManager>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionAssemblyVersionGetter, IThreatProtectionAssemblyVersionGetter>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionServiceRunner, IThreatProtectionServiceRunner>(null, false, true, false)
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionProxyClient, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IThreatProtectionProxyClient>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionFeature, IThreatProtectionFeature>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Initiator.ThreatProtectionDemandResolver, IThreatProtectionDemandResolver>()
                .Add<LorbeRel.Application.Core.Services.ThreatProtection.Initiator.AntivirusWarningResolver, IAntivirusWarningResolver>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionAvailabilityHelper, IThreatProtectionAvailabilityHelper>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionFeatureManagerHelper, IThreatProtectionFeatureManagerHelper>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionReferrersPopupsManager, IThreatProtectionReferrersPopupsManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionUserSettingsHelper, IThreatProtectionUserSettingsHelper>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionAnalyticsSettingsManager, IThreatProtectionAnalyticsSettingsManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Web.WebProtectionCategoriesManager, IWebProtectionCategoriesManager>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.FileProtection.FileProtectionCategoriesManager, IFileProtectionCategoriesManager>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionWFPProxyManager, IThreatProtectionWFPProxyManager>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp.FileProtectionTcpClient, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IFileProtectionTcpClient>()
                .Add<LorbeRel.Infrastructure.Windows.WindowsNative.ServiceStopWaiter, LorbeRel.Infrastructure.Windows.WindowsNative.IServiceStopWaiter>()
                .Add<LorbeRel.Application.UIServices.Settings.ThreatProtection.ThreatProtectionSettingsProvider, LorbeRel.Core.Interfaces.Settings.ThreatProtection.IThreatProtectionSettingsProvider>()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.FileProtection.FileProtectionEventHandler, IFileProtectionEventHandler>()
                // The service's file activity events arrive here (the app's IPC server serves it).
                .Add<LorbeRel.Infrastructure.Windows.ThreatProtection.Server.FileActivityEventsIpcServer>(asImplementedInterfaces: true)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionWarmUpController, IThreatProtectionWarmUpController>(null, false, true, false)
                .Add<LorbeRel.Infrastructure.ThreatProtection.Clients.FileActivityStreamExceptionHandler, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IFileActivityStreamExceptionHandler>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp.ThreatProtectionSettingsTcpClient, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IThreatProtectionSettingsTcpClient>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp.WinServiceManagerTcpClient, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IWinServiceManagerTcpClient>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionWFPProxyClient, LorbeRel.Infrastructure.ThreatProtection.Interfaces.IThreatProtectionWFPProxyClient>()
                .Add<LorbeRel.Application.UIServices.MessageBoxes.LiteReconnectPromptService, BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite.ILiteReconnectPromptService>()
                .Add<LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionUrlProvider, LorbeRel.Core.Interfaces.ThreatProtection.IThreatProtectionUrlProvider>();
            // One channel to the protection service behind all of its client factories, at the
            // address its gRPC server listens on (037 GrpcServer: localhost, port 16421).
            builder.Register(c => new LorbeRel.Infrastructure.ThreatProtection.ThreatProtectionClientFactory("localhost", 16421))
                .AsImplementedInterfaces()
                .SingleInstance();
            // One pause countdown per protection feature (web, files), each publishing its own message.
            builder.RegisterGeneric(typeof(LorbeRel.Application.UIServices.Timers.ThreatProtectionTimerService<>))
                .As(typeof(IThreatProtectionTimerService<>))
                .SingleInstance();

            // Kill switch, local network, incoming connections, trusted Wi-Fi and DNS parts, the
            // kill switch compatibility service, the add-apps modal and its manager, and the app
            // version view, one instance each. SplitTunnelingAnalyticsContextService is also added
            // as an IBeforeStartup step.
            builder.Singletons()
                .Add<InternetKillSwitchSettingsViewModel>()
                .Add<LocalNetworkBlockSettingsViewModel>()
                .Add<AllowIncomingConnectionViewModel>()
                .Add<TrustedWifiBoxViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.Connection.DnsSettingViewModel>()
                .Add<AppKillSwitchSettingsViewModel>()
                .Add<LorbeRel.Application.Services.KillSwitch.KillSwitchCompatibilityService, LorbeRel.Core.Interfaces.KillSwitch.IKillSwitchCompatibilityService>()
                .Add<LorbeRel.Application.UIServices.Settings.AddAppsModalManager>()
                .Add<LorbeRel.Application.ViewModels.Settings.VpnConnection.AddAppsModalViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.SplitTunneling.SplitTunnelingAnalyticsContextService, LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.Settings.AppVersionViewModel>();
            // AutoConnectSettingViewModel is built by hand from exactly two resolved services, its
            // IAutoConnectSettingManager and its logger, so a change to its constructor must be
            // repeated in this lambda. The lambda runs on the first resolve only, and
            // SingleInstance keeps that object for the container's life.
            builder.Register(i => new AutoConnectSettingViewModel(
                    i.Resolve<LorbeRel.Core.Interfaces.AutoConnect.IAutoConnectSettingManager>(),
                    i.Resolve<Microsoft.Extensions.Logging.ILogger<AutoConnectSettingViewModel>>()))
                .AsSelf()
                .SingleInstance();

            // starting all Threat Protection features at once (the info bar's turn-on), the
            // Firefox restart that waits for web protection to come up, and the older dashboard's
            // Threat Protection and Meshnet cards with their states.
            builder.Singletons()
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionManager, BrareVan.LorbeRel.ThreatProtection.Abstractions.IThreatProtectionManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.FirefoxManager, IFirefoxManager>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.Dashboards.DashboardThreatProtectionStateManager, LorbeRel.Application.UIServices.Dashboards.IDashboardThreatProtectionStateManager>()
                .Add<LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection.ThreatProtectionViewModel>()
                .Add<LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection.FeatureMetricsViewModel>()
                .Add<LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection.FeatureListViewModel>()
                // what a standalone Threat Protection subscription turns off on a first start, and
                // the start demands (OpenVPN protocol, Firefox restart) the demand resolver asks
                .Add<LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionSubscriptionHelper, BrareVan.LorbeRel.ThreatProtection.Abstractions.IThreatProtectionSubscriptionHelper>()
                .Add<BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.ThreatProtectionStateMachine, BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.IThreatProtectionStateMachine>(null, false, true, false)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Initiator.FirefoxClosedDemander>(asImplementedInterfaces: true)
                .Add<LorbeRel.Application.UIServices.ThreatProtection.Initiator.OpenVPNChangeDemander>(asImplementedInterfaces: true);
        }
        
        /// <summary>
        /// The breach scanner screens, one instance each. BreachScannerViewModel and
        /// BreachScannerTabViewModel are the aliases at the top: the first is the
        /// ViewModels.BreachScanner type, the second the Core.ViewModels.BreachScanner one.
        /// </summary>
        private void RegisterBreachScannerViewModels(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<BreachScannerViewModel>(null, false, true, false)
                .Add<BreachScannerTabViewModel>()
                .Add<LeaksViewModel>()
                .Add<ClearedBreachesViewModel>();
        }

        /// <summary>
        /// Registers the tray icon, the INotificationManager chosen on first resolve, the tray
        /// popup's sections, the popup's connection card with one view per connection state, and
        /// the popup itself with its connect button.
        /// </summary>
        private void RegisterTrayViewModels(ContainerBuilder builder)
        {
            // One tray icon for the container's life. The notification lambda below either returns
            // it or forwards failed toasts to it, and both paths reach this same object.
            builder.RegisterType<TrayIconViewModel>().SingleInstance();

            // The notification manager is chosen by this lambda, which runs once, on the first
            // resolve of INotificationManager, because of SingleInstance; the result is kept even
            // if toast support changes later in the run.
            builder.Register<INotificationManager>(ctx =>
                {
                    // Read once, at that first resolve. When true, the action center manager
                    // becomes the notification manager; when false, the tray icon does. For
                    // example, if toasts cannot be shown at first resolve, every consumer of
                    // INotificationManager gets TrayIconViewModel for the rest of the run.
                    if (ctx.Resolve<IDesktopNotificationHelper>().CanShowToastNotification)
                    {
                        // Resolved only in this branch, so the action center manager is not built
                        // when toasts cannot be shown.
                        var actionNotificationManager = ctx.Resolve<IActionCenterNotificationManager>();
                        // The ctx Autofac passes to a registration lambda is valid only during
                        // that resolve, so the event handler cannot keep it. Resolving
                        // IComponentContext gives a context that can be captured and used later,
                        // when a toast fails.
                        var cxt = ctx.Resolve<IComponentContext>();

                        // A toast that fails to show is handed to the tray icon, so the
                        // notification still reaches the user there. The handler stays attached
                        // for as long as this manager object raises the event.
                        actionNotificationManager.FailedToShowNotification += (sender, notification) =>
                        {
                            // Resolved when a toast fails, not when the lambda runs;
                            // TrayIconViewModel is a singleton, so this is the same tray icon each
                            // time.
                            cxt.Resolve<TrayIconViewModel>().ShowNotification(notification);
                        };

                        // The explicit cast is checked at run time: if the resolved action center
                        // manager does not implement INotificationManager, resolving
                        // INotificationManager throws an InvalidCastException.
                        return (INotificationManager)actionNotificationManager;
                    }

                    // No cast here, so TrayIconViewModel has to implement INotificationManager for
                    // this code to compile.
                    return ctx.Resolve<TrayIconViewModel>();
                })
                .SingleInstance();

            // The tray's Threat Protection view, recents views and popup sub-header, one instance
            // each.
            builder.Singletons()
                .Add<ThreatProtectionTrayViewModel>()
                .Add<RecentsViewModel>()
                // The popup's recents and dedicated IP sections, one instance each (the message scan would build a new one per message)
                .Add<TrayRecentsViewModel>()
                .Add<TrayDedicatedIPViewModel>()
                .Add<TrayPopupSubHeaderBarViewModel>();

            // Settable properties are injected after construction. With
            // PropertyWiringOptions.None, circular dependencies through those properties are not
            // allowed, and values already set are overwritten.
            // The popup's connection card: a conductor over one singleton per connection state. It
            // is also an after-startup step, so it follows the state from the start.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Connection.ConnectionStateContainerViewModel, LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup>(null, false, true, false)
                .Add<DashboardStates.DisconnectedViewModel>()
                .Add<DashboardStates.DisconnectedWithTrustedNetworkViewModel>()
                .Add<DashboardStates.PausedFromSpecialtyViewModel>()
                .Add<ConnectionStates.Disconnected.PausedFromStandardViewModel>()
                .Add<ConnectionStates.Connecting.FindingServerViewModel>()
                .Add<ConnectionStates.Connecting.FindingServerOnAutoConnectViewModel>()
                .Add<ConnectionStates.Connecting.ConnectingToStandardViewModel>()
                .Add<ConnectionStates.Connecting.ConnectingToSpecialtyViewModel>()
                .Add<ConnectionStates.Connecting.ConnectingToMeshnetViewModel>()
                .Add<ConnectionStates.Connecting.AutoConnectingToStandardViewModel>()
                .Add<ConnectionStates.Connecting.AutoConnectingToSpecialtyViewModel>()
                .Add<ConnectionStates.Connected.ConnectedToStandardViewModel>()
                .Add<ConnectionStates.Connected.ConnectedToSpecialtyViewModel>()
                .Add<ConnectionStates.Connected.ConnectedToMeshnetViewModel>()
                .Add<ConnectionStates.Connected.AutoConnectedToStandardViewModel>()
                .Add<ConnectionStates.Connected.AutoConnectedToSpecialtyViewModel>();

            // A singleton, so its property wiring happens once, on the first resolve of
            // TrayPopupViewModel.
            builder.RegisterType<TrayPopupViewModel>()
                .PropertiesAutowired(PropertyWiringOptions.None)
                .SingleInstance();

            // Same standardServers binding as the paused status view and the side panel's
            // quick-connect view.
            builder.RegisterType<TrayPopupConnectButtonViewModel>()
                .WithResolvedParameter("standardServers", typeof(Current<IServerGroup>), "CurrentStandardServers")
                .SingleInstance();
        }
        
        /// <summary>
        /// Registers the login and loading screens, the login troubleshooting modal, the
        /// authentication errors repository and the language button.
        /// </summary>
        private void RegisterAuthViewModels(ContainerBuilder builder)
        {
            // The login and loading screens, one instance each.
            builder.Singletons()
                .Add<LoginViewModel>(null, false, true, false)
                .Add<LoadingViewModel>();

            // The login screen's services are CoreModule's (RegisterSignIn), one instance each.
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Login.LoginTroubleshootingModalViewModel>()
                .Add<LorbeRel.Application.UIServices.ErrorsRepository.AuthenticationErrorsRepository, LorbeRel.Application.UIServices.ErrorsRepository.IAuthenticationErrorsRepository>(null, false, true, false);
            // A new language button per resolve, so each screen that shows one holds its own.
            builder.Transients()
                .Add<LanguageButtonViewModel>(null, false, true, false);
        }
        
        /// <summary>
        /// Only the header bar, one shared instance.
        /// </summary>
        private void RegisterHeadersViewModels(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<HeaderBarViewModel>();
        }

        /// <summary>
        /// The in-app notification details resolver, its image fallback provider and the resource
        /// finder. The resolver is added with Add flags that differ from the pattern most entries
        /// use.
        /// </summary>
        private void RegisterInAppNotificationsViewModels(ContainerBuilder builder)
        {
            builder.Singletons().Add<InAppNotificationDetailsResolver>(null, false, false, true);
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.InAppNotifications.InAppNotificationImageFallbackProvider, IInAppNotificationImageFallbackProvider>()
                .Add<LorbeRel.Application.Core.Services.Resources.ResourceFinder, LorbeRel.Application.Core.Services.Resources.IResourceFinder>();
        }

        /// <summary>
        /// The password change flow's conductor and its two screens, each a singleton, so reopening
        /// the flow gives back the same objects with whatever they held.
        /// </summary>
        private void RegisterPasswordChangeViewModels(ContainerBuilder builder)
        {
            builder.Singletons()
                .Add<PasswordChangeWorkflowConductorViewModel>()
                .Add<UpdatePasswordViewModel>()
                .Add<PasswordResetLinkSentViewModel>();
        }

        private void RegisterPrommingViewModels(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Registers the two page resolvers, each exposed only through its interface.
        /// </summary>
        private void RegisterPageResolvers(ContainerBuilder builder)
        {
            // orderPageUrl is given Consts.OrderPageDefaultURL, fixed when the module loads; the
            // "orderPageUrl" string must match the constructor's parameter name for Autofac to
            // pass the value.
            builder.RegisterType<OrderPageResolver>()
                .WithParameter("orderPageUrl", Consts.OrderPageDefaultURL)
                .As<IOrderPageResolver>()
                .SingleInstance();

            // Exposed only as IInAppNotificationPageResolver, one instance.
            builder.RegisterType<InAppNotificationPageResolver>()
                .As<IInAppNotificationPageResolver>()
                .SingleInstance();
        }

        /// <summary>
        /// Registers the Meshnet screens and invite dialogs, the UCP and multi-email dark web
        /// monitor screens, the security score dashboard and header, the MFA row and the cross-sell
        /// parts, and pulls in MeshnetModule and FileSharingModule. RegisterModule runs each
        /// module's Load at that point, so their registrations come after the ones above them, and
        /// for a type they also register, a single resolve gets theirs. The accept-invite dialog is
        /// per resolve and needs both named parameters, email and inviteToken, supplied at resolve
        /// time.
        /// </summary>
        private void RegisterMeshnetViewModels(ContainerBuilder builder)
        {
            // Two pairs share short names here: the fully qualified Core Meshnet.MeshnetViewModel
            // and the alias MeshnetViewModel (DashboardOld.Meshnet.MeshnetViewModel), and the Core
            // Lists.MeshnetTrafficRoutingListViewModel and the alias for
            // Lists.TrafficRouting.MeshnetMyTrafficRoutingListViewModel. Each is a separate
            // singleton. MeshnetMainWindowContainerViewModel joins the IMainScreenTab set.
            builder.Singletons()
                .Add<MeshnetMainWindowContainerViewModel, IMainScreenTab>(null, false, true, false)
                .Add<MeshnetConductorViewModel>()
                .Add<LorbeRel.Application.Core.ViewModels.Meshnet.MeshnetViewModel>()
                .Add<LorbeRel.Application.Core.ViewModels.Meshnet.Lists.MeshnetTrafficRoutingListViewModel>()
                .Add<MeshnetViewModel>()
                .Add<MeshnetOnboardingWelcomeScreenViewModel>()
                .Add<MeshnetOnboardingScreenContainerViewModel>()
                .Add<MeshnetDeprecatedViewModel>()
                .Add<MeshnetTabContainerViewModel>()
                .Add<MeshnetMyDevicesListViewModel>()
                .Add<MeshnetExternalDevicesListViewModel>()
                .Add<MeshnetTrafficRoutingListViewModel>();

            // One accept-invite dialog per invite: its email and inviteToken come from the
            // ShowMeshnetAcceptInviteModal that asks for it (resolve with those named parameters).
            builder.Register((c, p) => new MeshnetAcceptInviteModalContainerViewModel(
                    c.Resolve<BrareVan.Communication.InProcess.IEventFacade>(),
                    p.Named<string>("email"),
                    p.Named<string>("inviteToken"),
                    c.Resolve<LorbeRel.Core.Interfaces.Meshnet.Service.IMeshnetServiceInvites>(),
                    c.Resolve<LorbeRel.Core.Interfaces.FeatureConfig.ISharedFeatureConfig>(),
                    c.Resolve<LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService>(),
                    c.Resolve<Microsoft.Extensions.Logging.ILogger<MeshnetAcceptInviteModalContainerViewModel>>(),
                    c.Resolve<LorbeRel.Application.Commands.ICommandFactory>()))
                .AsSelf();

            // A new invite-a-device dialog per ShowMeshnetInviteModal and a new learn-more dialog per
            // ShowMeshnetInviteLearnMoreModal; the Meshnet popup handler resolves them.
            builder.RegisterType<LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal.MeshnetInviteDeviceModalViewModel>()
                .AsSelf();
            builder.RegisterType<LorbeRel.Application.ViewModels.Meshnet.InviteModals.MeshnetLearnMoreModalViewModel>()
                .AsSelf();

            // the Meshnet screens' view models (device details, linked devices, invite lists, toggles)
            builder.RegisterModule<LorbeRel.Configuration.Ioc.UI.ViewModels.MeshnetModule>();

            // the UCP dark web monitor's screens (its host and pages, and the dashboard card
            // the older dashboard hosts), one instance each so the one shown gets the monitor's
            // messages; as themselves only (no main-screen tab joins)
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.HostViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.DeprecatedViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.UnsubscribedViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.DisabledViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.EnabledViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.LeaksViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.NoLeaksViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard.DashboardHostViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard.DisabledViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard.EnabledViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard.LeaksFoundViewModel>()
                .Add<LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard.NoLeaksFoundViewModel>();

            // the security score tab's dashboard and header, as 040's UI SecurityScoreModule
            // registers them (its other entries are registered above), and the MFA row of Settings' my
            // account: one instance each, so the one shown gets the score and MFA status messages
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.SecurityScore.SecurityScoreDashboardViewModel>()
                .Add<LorbeRel.Application.ViewModels.SecurityScore.Overview.SecurityScoreHeaderViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.MFA.MfaViewModel>();

            // file sharing: its tab container, transfer, history and review screens (registered by nothing before)
            builder.RegisterModule<LorbeRel.Configuration.Ioc.UI.ViewModels.FileSharingModule>();

            // the multi-email dark web monitor's screens and popup handler, as
            // DarkWebMonitorModule lists them, one instance each so the one shown gets the manager's
            // messages; its host is also a main-screen tab (DarkWebMonitorModule registers it under
            // its interfaces), the others are themselves only
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.HostViewModel, IMainScreenTab>(null, false, true, false)
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.DeprecatedViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.UnsubscribedViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.MainViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.EnabledViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.DisabledViewModel>()
                .Add<LorbeRel.Application.UIServices.DarkWebMonitor.DarkWebMonitorPopupHandler>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.TabViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs.LeaksViewModel>()
                .Add<LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs.ArchiveViewModel>();

            // my account's cross-sell panel and its QR code dialog (the copies its
            // MyAccountViewModel takes)
            builder.Singletons()
                .Add<LorbeRel.Application.ViewModels.Settings.CrossSellVpnApplication.CrossSellVpnApplicationViewModel>()
                .Add<LorbeRel.Application.ViewModels.Settings.CrossSellVpnApplication.QrCodeViewModel>();
        }
    }
}
