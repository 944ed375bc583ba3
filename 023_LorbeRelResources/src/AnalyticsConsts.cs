/*
 * Holds the fixed strings and a few integers that the program's analytics calls pass as screen,
 * element, action and reference names, grouped by feature into nested static classes. Nothing is
 * stored or changed at run time. Every member is a compile-time constant except
 * Troubleshooter.GetName, which builds a name by concatenation. Because C# copies const values
 * into each assembly that reads them, an edited value reaches a caller only after that caller is
 * rebuilt. Many strings, such as "cancel" or "learn_more", recur under several nested classes, so
 * a value alone does not show which class supplied it.
 */
namespace LorbeRel.Resources;

/// <summary>
/// Static, so it has no instances and no shared state. Members are reached by a qualified path,
/// such as AnalyticsConsts.Meshnet.Cancel. Nested classes that share a short name, such as
/// Subscription or Actions, are told apart only by their outer class.
/// </summary>
public static class AnalyticsConsts
{
    /// <summary>
    /// The only negative number among the constants. Because it is a const, any caller that
    /// compares a duration with it has -1 compiled into its own code, so changing it needs those
    /// callers rebuilt.
    /// </summary>
    public const int DefaultAttemptEventDuration = -1;

    /// <summary>
    /// Holds the same "learn_more" string as Connection.DedicatedServers.LearnMore and
    /// Connection.ErrorNotificationService.LearnMore. Events built from any of the three carry an
    /// identical value.
    /// </summary>
    public const string LearnMore = "learn_more";
    public const string SettingsWindow = "settings_window";
    /// <summary>
    /// Tab values mostly end in "_settings_tab". ConnectionSettingsTab holds "connection_settings"
    /// without that suffix, so matching on the suffix alone skips it.
    /// </summary>
    public const string KillSwitchSettingsTab = "kill_switch_settings_tab";
    public const string ReferAFriendSettingsTab = "refer_a_friend_settings_tab";
    public const string SplitTunnelingSettingsTab = "split_tunneling_settings_tab";
    public const string MyAccountSettingsTab = "my_account_settings_tab";
    public const string ConnectionSettingsTab = "connection_settings";
    public const string SettingsTab = "settings_tab";
    public const string Settings = "settings";

    /// <summary>
    /// The item and its parent screen carry an "app_deprecated" stem. The three button values are
    /// bare verbs; "update" is also the value of Updater.Actions.Update.
    /// </summary>
    public const string DeprecatedAppItemName = "app_deprecated";
    public const string DeprecatedAppParentItemName = "screen_app_deprecated";
    public const string DeprecatedAppDownloadButtonName = "download";
    public const string DeprecatedAppRemindLaterButtonName = "remind_later";
    public const string DeprecatedAppUpdateButtonName = "update";
    public const string FirstOpen = "first_open";

    /// <summary>
    /// Screen and button names come in pairs for two background-process states. The button values
    /// do not repeat the screen stem; for example, BgProcessNotRunningButtonName is just
    /// "start_process".
    /// </summary>
    public const string BgProcessNotRunningScreenName = "bg_process_not_running";
    public const string BgProcessNeedsToBeRestartedScreenName = "bg_process_needs_to_be_restarted";
    public const string BgProcessNeedsToBeRestartedButtonName = "bg_restart_process";
    public const string BgProcessNotRunningButtonName = "start_process";

    public const string ServerUnderMaintenance = "server_under_maintenance";
    /// <summary>
    /// The two start values share no prefix: "app_start" and "interactive_start". A filter on
    /// "app_" matches only the first.
    /// </summary>
    public const string AppStart = "app_start";
    public const string AppInteractiveStart = "interactive_start";

    public const string OptOutOfAnalytics = "opt_out";
    public const string LoginFlowChangedToRegiser = "changed_flow_login_into_register";
    /// <summary>
    /// Searching for "allow_incoming" will not find this member, because its value is
    /// "remote_access_enabled". Meshnet.AllowIncomingConnection is the member that holds
    /// "allow_incoming_connections".
    /// </summary>
    public const string AllowIncomingConnections = "remote_access_enabled";

    public const string Hyperlink = "hyperlink";
    /// <summary>
    /// Generic toggle states. Meshnet.TurnMeshnetOn and TurnMeshnetOff hold the same "on" and
    /// "off", while Dashboard.ConnectionCard uses "turn_on" and "turn_off" instead.
    /// </summary>
    public const string On = "on";
    public const string Off = "off";
    public const string ConnectionSettings = "connection_settings";

    /// <summary>
    /// Plain integers with no range check. Nothing in this class ties 33 or 5 to the group labels
    /// that follow.
    /// </summary>
    public const int TestingPercentage33 = 33;
    public const int TestingPercentage5 = 5;
    /// <summary>
    /// Unlike most values here, these are not lowercase snake case. C# == on strings compares
    /// ordinally and case-sensitively, so "a" or "none" would not equal them.
    /// </summary>
    public const string TestingGroupA = "A";
    public const string TestingGroupB = "B";
    public const string TestingGroupNone = "None";
    public const string DownloadAppsPromotion = "download_apps_promotion";

    /// <summary>
    /// Short mode values. "app" here differs from AppKillSwitchSettings.Screen, which holds
    /// "app_kill_switch".
    /// </summary>
    public const string KillSwitchAdvancedMode = "advanced";
    public const string AppKillSwitchMode = "app";

    /// <summary>
    /// The dialog name is specific. Its two button values, "cancel" and "continue", are the generic
    /// strings that Meshnet and PostQuantum reuse.
    /// </summary>
    public const string RetryProtocolDialog = "retry_protocol_tp_meshnet";
    public const string RetryProtocolDialogCancel = "cancel";
    public const string RetryProtocolDialogContinue = "continue";

    public const string ReportAProblem = "report_a_problem";
    public const string ReportAProblemForm = "report_a_problem_form";
    public const string HelpCenter = "help_center";
    public const string HelpScreen = "help";

    /// <summary>
    /// TpDialog holds "tp_sub_dialog", the same string as Subscription.From.TpDialog. QuitApp
    /// equals Connection.ButtonQuitApp.
    /// </summary>
    public const string Tray = "tray";
    public const string TermsAndConditions = "terms_and_conditions";
    public const string Next = "next";
    public const string Close = "close";
    public const string QuitApp = "quit_app";
    public const string OpenApp = "open_app";
    public const string TpDialog = "tp_sub_dialog";

    /// <summary>
    /// Account-tab names. Inside MyAccount, an unqualified Subscription means the nested
    /// MyAccount.Subscription, not the top-level AnalyticsConsts.Subscription.
    /// </summary>
    public static class MyAccount
    {
        public const string OpenBrowserAddonPage = "open_browser_addon_page";
        public const string Tab = "account";
        public const string ChangePassword = "change_password";
        public const string MultiFactorAuthentication = "multi_factor_authentication";

        public static class Troubleshooter
        {
            public const string AddNewCard = "add_new_card";
            /// <summary>
            /// Holds "enable_auto-renewal", with a hyphen. It differs from
            /// Billing.EnableAutoRenewal, which holds "turn_on_auto_renewal"; the two same-named
            /// constants are told apart only by their enclosing class.
            /// </summary>
            public const string EnableAutoRenewal = "enable_auto-renewal";

            /// <summary>
            /// Builds the name by concatenation at each call, not at compile time, so its result
            /// cannot be used where a constant is required, such as a case label. For example,
            /// GetName(AddNewCard) returns "my_account_add_new_card". C# concatenation treats null
            /// as empty, so both null and "" give "my_account_". No trimming or other checks are
            /// applied.
            /// </summary>
            public static string GetName(string identifier) => "my_account_" + identifier;
        }
        /// <summary>
        /// Billing values are plain constants; GetName in Troubleshooter does not touch them, so
        /// they carry no "my_account_" prefix.
        /// </summary>
        public static class Billing
        {
            public const string BillingInfoExpired = "payment_method";
            public const string UpdateBillingDetails = "payment_method";
            public const string AccountReccuringDisabled = "auto_renewal_off";
            public const string EnableAutoRenewal = "turn_on_auto_renewal";
        }

        /// <summary>
        /// The push variants add "push_" in front of the in-app value. For example,
        /// PushNeverSubbedFromApp is "push_never_subscribed_from_app" against NeverSubbedFromApp's
        /// "never_subscribed_from_app". PushExpiredFromApp has no non-push counterpart here.
        /// </summary>
        public static class Subscription
        {
            public const string ManageSubscription = "manage_subscription";
            public const string PushExpiredFromApp = "push_expired_sub_from_app";
            public const string PushNeverSubbedFromApp = "push_never_subscribed_from_app";
            public const string NeverSubbedFromApp = "never_subscribed_from_app";
        }
    }

    /// <summary>
    /// Updater also nests a class named Actions. Code written inside Updater that says Actions gets
    /// Updater.Actions, not this class.
    /// </summary>
    public static class Actions
    {
        public static class ExpiredSubscription
        {
            public const string RenewAccount = "renew_account";
            public const string ChoosePlan = "choose_plan";
        }

        public static class WifiSec
        {
            /// <summary>
            /// WifiSecApp ends in "_from_app", like MyAccount.Subscription.NeverSubbedFromApp.
            /// Labels.WifiSec separately holds the bare "wifisec".
            /// </summary>
            public const string WifiSecDetected = "detected_insecure_wifi";
            public const string ManageSettings = "manage_settings";
            public const string EnableAutoConnect = "enable_autoconnect";
            public const string NotNow = "not_now";
            public const string WifiSecApp = "wifisec_from_app";
        }
    }

    /// <summary>
    /// Screen is the modal's name; the other members are element or action names. Show and Hide
    /// hold "show" and "hide", the same strings as Meshnet.Show and Meshnet.Hide.
    /// </summary>
    public static class AddAppsModal
    {
        public const string Screen = "add_apps_modal";
        public const string SelectApp = "select_app";
        public const string DeselectApp = "deselect_app";
        public const string MoreOptions = "more_options";
        public const string BackgroundProcesses = "background_processes";
        public const string Show = "show";
        public const string Hide = "hide";
        public const string BrowseAllApps = "browse_all_apps";
        public const string SelectAppFromFile = "select_app_from_file";
        public const string Done = "done";
    }

    public static class AppKillSwitchSettings
    {
        public const string Screen = "app_kill_switch";
    }

    public static class AutoConnectSettings
    {
        public const string Screen = "auto_connect";
        /// <summary>
        /// Only the enable/disable pair carries the "auto_connect_" prefix. The condition values
        /// that follow, from "always" to "app_launch", are bare words.
        /// </summary>
        public const string Enable = "auto_connect_enable";
        public const string Disable = "auto_connect_disable";
        public const string Always = "always";
        public const string UnsecureWifi = "unsecure_wifi";
        public const string Wifi = "wifi";
        public const string MobileData = "mobile_data";
        public const string Ethernet = "ethernet";
        public const string AppLaunch = "app_launch";
        public const string OpenWindowsSettings = "open_windows_settings";
        public const string AllowLocationAccess = "allow_location_access";
    }

    /// <summary>
    /// The two modal values differ only by the "_vpn" segment:
    /// "protect_close_app_scan_active_modal" against "protect_close_app_scan_vpn_active_modal".
    /// ButtonCancel is the shared "cancel".
    /// </summary>
    public static class CloseAppDuringScan
    {
        public const string ScanActiveModal = "protect_close_app_scan_active_modal";
        public const string VpnAndScanActiveModal = "protect_close_app_scan_vpn_active_modal";
        public const string ButtonCancel = "cancel";
        public const string ButtonCloseAnyway = "protect_close_anyway";
        public const string DontAskAgain = "dont_ask_again";
    }

    /// <summary>
    /// Connection origins, targets and actions. Some members hold the same string; for example,
    /// Cancel and ButtonCancel are both "cancel". A C# switch cannot list both as case labels,
    /// because duplicate constant labels are a compile error.
    /// </summary>
    public static class Connection
    {
        public const string Deeplink = "connect_deeplink";
        public const string Map = "map";
        public const string RecentSidePanel = "recent_sidepanel";
        public const string SidePanel = "sidepanel";
        public const string Dashboards = "dashboard_screen";
        public const string PauseMenu = "pause_menu";
        public const string MeshnetTurnOn = "meshnet_turn_on";
        public const string RecentDashboard = "recent_dashboard";
        /// <summary>
        /// LeapRecentsReference holds "home_screen", the same value as
        /// Dashboard.ConnectionCard.HomeScreen and ProductHub.HomeScreen.
        /// </summary>
        public const string LeapRecentsReference = "home_screen";
        public const string LeapRecentsName = "connect_recents";
        public const string LeapRecentsSearch = "search";
        public const string StatusBar = "status_bar";
        public const string JumpList = "jump_list";
        public const string CommandLine = "command_line";

        public const string ReconnectPopup = "reconnect_popup";
        public const string QuickConnectDeeplink = "quick_connect_deeplink";
        public const string TrustWifi = "trust_wifi";

        /// <summary>
        /// These four break the snake_case pattern. AutoAfterSnooze and AutoWifisec use nameof, so
        /// their values are their own identifiers, "AutoAfterSnooze" and "AutoWifisec". Renaming
        /// either constant therefore changes the emitted string with no other edit.
        /// </summary>
        public const string Auto = "Auto";
        public const string AutoWifi = "AutoWifi";
        public const string AutoAfterSnooze = nameof(AutoAfterSnooze);
        public const string AutoWifisec = nameof(AutoWifisec);

        /// <summary>
        /// Target values share a "connect_to_" prefix. The two members after this group use
        /// "connect_from_" for their origin names instead.
        /// </summary>
        public const string ConnectToCountry = "connect_to_country";
        public const string ConnectToCity = "connect_to_city";
        public const string ConnectToCategory = "connect_to_category";
        public const string ConnectToServer = "connect_to_category";
        public const string ConnectToFastest = "connect_to_fastest";
        public const string ConnectToPeer = "connect_to_peer";

        public const string ConnectFromSearch = "connect_from_search";
        public const string ConnectFromOnboarding = "connect_from_onboarding";

        /// <summary>
        /// AutoResume ("connect_auto_resume") and Resume ("connect_resume") differ only by the
        /// "auto_" segment. QuickConnect lacks the "_deeplink" suffix that QuickConnectDeeplink
        /// carries.
        /// </summary>
        public const string QuickConnect = "quick_connect";
        public const string AutoResume = "connect_auto_resume";
        public const string Resume = "connect_resume";
        public const string SetAutoConnect = "set_auto_connect";
        public const string ManageAutoConnect = "manage_auto_connect";

        public const string Disconnect = "disconnect";
        /// <summary>
        /// Snooze holds the capitalised "Snooze" while its neighbours are lowercase. Ordinal
        /// comparison treats "snooze" as a different value.
        /// </summary>
        public const string Snooze = "Snooze";
        public const string Pause = "pause";
        public const string DefaultPause = "default_pause";
        public const string ChangeProtocolForConnection = "change_protocol_for_connection";
        public const string AutoConnectChangeProtocolToAutomatic = "auto_connect_change_protocol_to_automatic";
        public const string ReconnectingToVpn = "reconnecting_to_vpn";
        public const string ConnectFromProtectLite = "connect_from_protect_lite";

        /// <summary>
        /// The popup name and its continue action share the "trusted_wifi_popup" stem. The continue
        /// value simply appends "_continue".
        /// </summary>
        public const string TrustedWifiPopup = "trusted_wifi_popup";
        public const string TrustedWifiPopupContinue = "trusted_wifi_popup_continue";

        public const string ConnectToDedicatedIP = "connect_to_dip ";
        public const string DedicatedIPUpsellBanner = "dip_upsell_banner";
        public const string DedicatedIPSetupBanner = "dip_setup_banner";
        public const string DedicatedIPSetupBannerClicked = "dip_setup";
        public const string Cancel = "cancel";

        /// <summary>
        /// ButtonQuitApp holds "quit_app", the same string as the top-level QuitApp. ButtonCancel
        /// repeats Cancel above, so the two button values only gain meaning next to
        /// QuitAppVpnEnabled.
        /// </summary>
        public const string QuitAppVpnEnabled = "quit_app_vpn_enabled";
        public const string ButtonCancel = "cancel";
        public const string ButtonQuitApp = "quit_app";

        /// <summary>
        /// Mirrors DedicatedServerExpired below. Both have Dialog, a get action, GotIt and Close,
        /// and only Dialog and the get action differ, so "got_it" or "close" alone does not show
        /// which dialog produced them.
        /// </summary>
        public static class DedicatedIpExpired
        {
            public const string Dialog = "dedicatedip_expired_dialog";
            public const string GetDedicatedIp = "get_dedicatedip";
            public const string GotIt = "got_it";
            public const string Close = "close";
        }

        /// <summary>
        /// ChoosePlan holds "choose_plan", the same as Actions.ExpiredSubscription.ChoosePlan. The
        /// three banner values share "dip_banner_" and differ only by their last segment.
        /// </summary>
        public static class DedicatedIpUpsell
        {
            public const string SetupDialog = "dip_setup_dialog";
            public const string ChoosePlan = "choose_plan";
            public const string SelectLocation = "select_location";
            public const string UpsellNotification = "dip_upsell_notification";
            public const string BannerConnectionSettings = "dip_banner_connection_settings";
            public const string BannerDashboard = "dip_banner_dashboard";
            public const string BannerMap = "dip_banner_map";
        }

        public static class DedicatedServerExpired
        {
            public const string Dialog = "dedicated_server_expired_dialog";
            public const string GetDedicatedServer = "get_dedicated_server";
            public const string GotIt = "got_it";
            public const string Close = "close";
        }

        /// <summary>
        /// The three toast values end in "_toast". GetHelp and LearnMore are generic actions that
        /// share their strings with SplitTunneling.Generic.GetHelp and the top-level LearnMore.
        /// </summary>
        public static class DedicatedServers
        {
            public const string ConfiguringToast = "dedicated_server_configuring_toast";
            public const string ConnectionErrorToast = "dedicated_server_connection_error_toast";
            public const string GetHelp = "get_help";
            public const string SessionLimitToast = "dedicated_server_session_limit_toast";
            public const string LearnMore = "learn_more";
        }

        public static class ErrorNotificationService
        {
            public const string SessionLimit = "session_limit";
            public const string LearnMore = "learn_more";
        }
    }

    /// <summary>
    /// DisconnectFormReference holds "disconnect", the same value as Connection.Disconnect. Default
    /// and Custom are bare words.
    /// </summary>
    public static class ConnectionFeedbackForm
    {
        public const string ConnectionFeedback = "vpn_connection_feedback";
        public const string ConnectionFeedbackTrustPilot = "vpn_connection_feedback_trustpilot";
        public const string CsatScore = "vpn_csat_score";
        public const string CsatForm = "vpn_csat_form";
        public const string DisconnectFormReference = "disconnect";
        public const string LeaveReview = "leave_review";
        public const string Default = "default";
        public const string Custom = "custom";
    }

    /// <summary>
    /// DashboardScreen equals Connection.Dashboards ("dashboard_screen"), and MeshnetTurnOn equals
    /// Connection.MeshnetTurnOn.
    /// </summary>
    public static class Dashboard
    {
        public const string FavoriteDevicesPeerSelect = "favorite_devices_peer_select";
        public const string EmptyDevicePeerSelect = "empty_device_peer_select";
        public const string DashboardScreen = "dashboard_screen";
        public const string WalkthroughScreen = "walkthrough_screen";
        public const string MeshnetStartNewTransfer = "meshnet_start_new_transfer";
        public const string MeshnetTurnOn = "meshnet_turn_on";
        /// <summary>
        /// The Obsolete attribute here and on the next constant has no error flag. Each use
        /// therefore compiles with a warning carrying the attribute message rather than failing the
        /// build, and the value still compiles into callers.
        /// </summary>
        [System.Obsolete("TODO WVPN-28177 Delete")]
        public const string DarkWebMonitorManage = "dwm_manage";
        [System.Obsolete("TODO WVPN-28177 Delete")]
        public const string DarkWebMonitorReview = "dwm_review";
        public const string WalkthroughPopup = "walkthrough";

        /// <summary>
        /// Card element names. TurnOn and TurnOff hold "turn_on" and "turn_off", not the top-level
        /// "on" and "off".
        /// </summary>
        public static class ConnectionCard
        {
            public const string HomeScreen = "home_screen";
            public const string ConnectionInfo = "connection_info";
            public const string Reconnect = "reconnect";
            public const string Connect = "connect";
            public const string SwitchLocation = "switch_location";
            public const string ChangeVPNSettings = "change_vpn_settings";
            public const string Help = "help";
            public const string ShowConnectionDetails = "show_connection_details";
            public const string TurnOn = "turn_on";
            public const string TurnOff = "turn_off";
        }
    }

    /// <summary>
    /// FormReferenceA and FormReferenceB differ only in their last letter. They are separate from
    /// TestingGroupA and TestingGroupB, which hold just "A" and "B".
    /// </summary>
    public static class EducationalMessage
    {
        public const string ScreenName = "educational_message";
        public const string StayConnected = "stay_connected";
        public const string FormReferenceA = "edu_message_a";
        public const string FormReferenceB = "edu_message_b";
    }

    /// <summary>
    /// Holds two notification names, two banner names ending in "_banner", and three origin values.
    /// "map", "settings" and "dashboard" are the same strings as Connection.Map and the top-level
    /// Settings.
    /// </summary>
    public static class ExpiredCreditCard
    {
        public const string PaymentFailedNotification = "payment_failed";
        public const string ExpiringSoonNotification = "expires_soon";
        public const string ExpiringSoonBanner = "expiring_soon_banner";
        public const string PaymentFailedBanner = "payment_failed_banner";
        public const string Close = "close";
        public const string FromMap = "map";
        public const string FromSettings = "settings";
        public const string FromDashboard = "dashboard";
    }

    public static class GeneralSettings
    {
        public const string Tab = "general_settings";
        public const string Language = "language";
        public const string Appearance = "appearance";
        public const string LaunchAtStartup = "launch_at_startup";
        public const string LaunchMinimizedToTray = "launch_minimized_to_tray";
        public const string AllowBackgroundProcesses = "allow_background_processes";
        public const string ConnectionStatusNotifications = "connection_status_notifications";
        public const string NotificationPreferences = "notification_preferences";
    }

    /// <summary>
    /// Short label values; "wifisec" also appears as the stem of Actions.WifiSec.WifiSecApp.
    /// </summary>
    public static class Labels
    {
        public const string NeverSubscribed = "never_subscribed";
        public const string ExpiredSub = "expired_sub";
        public const string WifiSec = "wifisec";
    }

    /// <summary>
    /// Parallels Onboarding below but is not identical. DailyPrivacyAndSecurity holds
    /// "daily_privacy_and_security" where Onboarding has "daily_security_and_privacy", and the
    /// restricted-access answers differ in wording. Only the nested LeapOnboardingConnections has a
    /// dedicated-server choice. Switching a caller between the two classes changes some emitted
    /// strings while others stay the same.
    /// </summary>
    public static class LeapOnboarding
    {
        public const string SurveyScreen = "onboarding_survey_screen";
        public const string ConnectionScreen = "onboarding_connection_screen";
        public const string DarkWebMonitorScreen = "onboarding_dwm_screen";
        public const string ReadyToConnectScreen = "onboarding_connection_screen";
        public const string ReadyToConnectBlock = "onboarding_connection_block";
        public const string SurveyResponse = "survey_response";
        public const string SecureConnection = "secure_connection";
        public const string DailyPrivacyAndSecurity = "daily_privacy_and_security";
        public const string SafetyOnPublicNetworks = "safety_on_public_networks";
        public const string ContentAndServices = "content_and_services";
        public const string SecureConnectionInRestrictedAreas = "secure_connection_in_restricted_areas";
        public const string Gaming = "gaming";
        public const string Skip = "skip";

        /// <summary>
        /// The four choice values match the option values in PreferredLocationSettings, from
        /// "fastest_server" to "dedicated_server".
        /// </summary>
        public static class LeapOnboardingConnections
        {
            public const string FastestServerChoice = "fastest_server";
            public const string DedicatedIpChoice = "dedicated_ip";
            public const string DedicatedServerChoice = "dedicated_server";
            public const string SpecificLocationChoice = "specific_location";
            public const string SpecificLocationDialog = "onboarding_connection_specific_location_dialog";
            public const string SecureMyConnection = "secure_my_connection";
        }
    }

    /// <summary>
    /// Most values start with "login_", but the kill-switch, troubleshooting-modal, no-net-recovery
    /// and retry values do not, so filtering on that prefix misses them. The deep-link members
    /// mirror SignUpFlow's one for one, with "signup_" in place of "login_".
    /// </summary>
    public static class LoginFlow
    {
        public const string ReturnFromBrowser = "login_returned_from_browser";
        public const string DeepLinkFailureUnknown = "login_deeplink_failure_unknown";
        public const string DeepLinkFailure = "login_deeplink_failure";
        public const string DeepLinkSuccess = "login_deeplink_success";
        public const string DeepLinkSetNewToken = "login_deeplink_set_new_token";
        public const string DeepLinkEmptyToken = "login_deeplink_with_empty_token";
        public const string DeepLinkTokenSetException = "login_deeplink_set_new_token_error";
        public const string DeepLinkException = "login_deeplink_exception";
        public const string DeepProccessingSkipped = "login_deeplink_processing_skipped";
        public const string ExchangeTokenResolvedAttempt = "login_exchange_token_resolved_attempt";
        public const string ApiError = "login_api_error";
        public const string ScreenError = "login_screen_error";
        public const string UserRegisterError = "user_register_error";
        public const string LoginScreen = "login_screen";
        public const string LogIn = "log_in";
        public const string CreateAccount = "create_account";

        public const string TurnOffKillSwitch = "turn_off_kill_switch";
        /// <summary>
        /// The modal lifecycle values share "troubleshooting_modal_": two reasons for opening, two
        /// for closing and one move to failure. Next come the button clicks and the empty-url cases
        /// for the learn-more and support links.
        /// </summary>
        public const string TroubleshootingModalOpenedBySlowLogin = "troubleshooting_modal_opened_by_slow_login";
        public const string TroubleshootingModalOpenedManually = "troubleshooting_modal_opened_manually";
        public const string TroubleshootingModalClosedByLoginSuccess = "troubleshooting_modal_closed_by_login_success";
        public const string TroubleshootingModalClosedManually = "troubleshooting_modal_closed_manually";
        public const string TroubleshootingModalTransitionedToFailure = "troubleshooting_modal_transitioned_to_failure";
        public const string TroubleshootingLearnMoreClicked = "troubleshooting_modal_learn_more_clicked";
        public const string TroubleshootingLearnMoreEmptyUrl = "troubleshooting_modal_learn_more_empty_url";
        public const string TroubleshootingRunDiagnosticsClicked = "troubleshooting_modal_run_diagnostics_clicked";
        public const string TroubleshootingOpenSupportCenterClicked = "troubleshooting_modal_open_support_clicked";
        public const string TroubleshootingOpenSupportCenterEmptyUrl = "troubleshooting_modal_open_support_empty_url";
        /// <summary>
        /// Four values, all prefixed "no_net_recovery_": two check failures, a cancel and a
        /// restore.
        /// </summary>
        public const string NoNetRecoveryInternetCheckFailed = "no_net_recovery_internet_check_failed";
        public const string NoNetRecoveryMelranexApiCheckFailed = "no_net_recovery_melranex_api_check_failed";
        public const string NoNetRecoveryCanceled = "no_net_recovery_canceled";
        public const string NoNetRecoveryNetworkRestored = "no_net_recovery_network_restored";
        public const string RetryOpenLoginBrowser = "retry_open_login_browser";
    }

    /// <summary>
    /// The largest group. Generic replies repeat across the prompt pairs and the general members;
    /// for example, ChangeProtocolDemanderCancel, SpecialtyServerDemanderCancel and Cancel all hold
    /// "cancel". A value alone therefore does not identify the prompt.
    /// </summary>
    public static class Meshnet
    {
        public const string MeshnetScreen = "meshnet_screen";
        public const string MeshnetScreenOff = "meshnet_off_screen";
        public const string InvitationScreen = "invitation_screen";

        public const string InvitationSent = "invitation_sent";
        public const string InvitationNoLongerActive = "invitation_no_longer_active";
        public const string PeerAlreadyExistInMesh = "peer_already_exist_in_mesh";

        public const string JoinMeshnetScreen = "join_meshnet";
        public const string DevicesScreen = "your_devices";
        public const string TransfersScreen = "your_transfers";
        public const string ExternalDevicesScreen = "external_devices";

        public const string ConnectDevicesScreen = "connect_devices_into_a_secure_network";
        public const string AccessDevicesScreen = "access_devices_in_two_simple_ways";
        public const string RouteTrafficScreen = "route_traffic_through_another_device";

        public const string FileSharingScreen = "file_sharing_screen";
        public const string FileSharingView = "file_sharing_view";
        public const string PermissionScreen = "meshnet_permissions_screen";
        public const string ShareFiles = "share_files";
        public const string RouteAllTraffic = "route_all_traffic";
        public const string LinkDevicesScreen = "link_devices_screen";
        public const string OffScreenInvitePending = "meshnet_off_screen_invite_pending";
        public const string DisablePrompt = "disable_meshnet_prompt";

        public const string ReceiveFiles = "receive_files";
        public const string AutoAcceptFiles = "auto_accept_files";
        public const string FileSharing = "file_sharing";
        public const string AllowIncomingConnection = "allow_incoming_connections";
        public const string AllowTrafficRouting = "allow_traffic_routing";
        public const string RemoveFromNetwork = "remove_from_network";
        public const string RemoteAccess = "remote_access";

        /// <summary>
        /// TurnMeshnetOn and TurnMeshnetOff equal the top-level On and Off. DisableMeshnet is a
        /// separate value.
        /// </summary>
        public const string TurnMeshnetOn = "on";
        public const string TurnMeshnetOff = "off";
        public const string DisableMeshnet = "disable_meshnet";
        public const string InvitationCancel = "cancel_invitation";
        public const string SendInvitation = "send_invitation";
        public const string AcceptInvitation = "accept";
        public const string DeclineInvitation = "decline";
        public const string KeepInvitation = "keep_invitation";
        public const string InvitationPrompt = "cancel_invitation_prompt";

        /// <summary>
        /// Each demander is a prompt name followed by its confirm and cancel values. Confirm values
        /// vary: VpnReconnectDemanderConfirm and AutoProtocolDemanderConfirm both hold
        /// "reconnect_and_continue", ChangeProtocolDemanderConfirm holds "continue", and
        /// SpecialtyServerDemanderConfirm holds "disconnect_and_continue".
        /// </summary>
        public const string MeshnetNeedsUpdate = "meshnet_needs_update";
        public const string UpdateMeshnetNow = "update_now";
        public const string VpnReconnectDemander = "meshnet_VPN_reconnect_demander";
        public const string VpnReconnectDemanderConfirm = "reconnect_and_continue";
        public const string VpnReconnectDemanderCancel = "cancel";
        public const string ChangeProtocolDemander = "meshnet_change_protocol_demander";
        public const string ChangeProtocolDemanderConfirm = "continue";
        public const string ChangeProtocolDemanderCancel = "cancel";
        public const string SpecialtyServerDemander = "meshnet_specialty_server_demander";
        public const string SpecialtyServerDemanderConfirm = "disconnect_and_continue";
        public const string SpecialtyServerDemanderCancel = "cancel";

        /// <summary>
        /// Unlike its neighbours, this prompt has no paired confirm or cancel members in this
        /// class.
        /// </summary>
        public const string WebProtectionRestartDemander = "meshnet_web_protection_restart_demander";

        public const string AutoProtocolDemander = "meshnet_auto_protocol_demander";
        public const string AutoProtocolDemanderConfirm = "reconnect_and_continue";
        public const string AutoProtocolDemanderCancel = "cancel";

        /// <summary>
        /// The two prompt values differ only in their last segment, "vpnon" or "vpnoff". Of the
        /// three replies after them, "continue" and "cancel" are the shared generic strings, and
        /// "reconnect" equals PostQuantum.Reconnect.
        /// </summary>
        public const string DisablePostQuantumAndReconnectDemander = "postquantumon_meshnetdisabled_vpnon";
        public const string DisablePostQuantumDemander = "postquantumon_meshnetdisabled_vpnoff";
        public const string DisablePostQuantumContinueDemander = "continue";
        public const string DisablePostQuantumCancelDemander = "cancel";
        public const string DisablePostQuantumReconnectDemander = "reconnect";

        /// <summary>
        /// TemporaryDisableConfirm holds "connect", not a "continue" form as most other confirms
        /// here do.
        /// </summary>
        public const string TemporaryDisableDemander = "meshnet_temporarily_disable_demander";
        public const string TemporaryDisableConfirm = "connect";
        public const string TemporaryDisableCancel = "cancel";

        /// <summary>
        /// The two prompt values share "meshnet_multi_user_". The toggle value is
        /// "multi_user_os_meshnet", and the two replies are bare phrases.
        /// </summary>
        public const string MultiUserLogin = "meshnet_multi_user_another_user_login";
        public const string MultiUserSettingChange = "meshnet_multi_user_setting_change";
        public const string MultiUserSettingToggle = "multi_user_os_meshnet";
        public const string MultiUserLoginAllowAccess = "allow_access";
        public const string MultiUserLoginKeepItOff = "keep_it_off";

        public const string Continue = "continue";
        public const string Cancel = "cancel";

        public const string Sidebar = "meshnet_sidebar";
        public const string ManageSettings = "manage_settings";
        public const string IncomingConnections = "incoming_connections";
        public const string TrafficRouting = "traffic_routing";
        public const string LocalNetworkAccess = "local_network_access";

        public const string FileSendButton = "file_send_button";
        public const string FolderSendButton = "folder_send_button";

        public const string UserInApp = "user_in_app";
        public const string UserOutsideApp = "user_outside_app";

        /// <summary>
        /// Three numbered card values plus "overview". Adding a card means adding a member, since
        /// nothing builds these names from a number.
        /// </summary>
        public const string Card1 = "card1";
        public const string Card2 = "card2";
        public const string Card3 = "card3";
        public const string Overview = "overview";

        /// <summary>
        /// Accept and Decline hold the same strings as AcceptInvitation and DeclineInvitation
        /// above.
        /// </summary>
        public const string Accept = "accept";
        public const string AcceptAll = "accept_all";
        public const string Decline = "decline";
        public const string Review = "review";
        public const string ConfirmSelected = "confirm_selected";
        public const string DeclineAll = "decline_all";
        public const string Close = "close";
        public const string MoreInfo = "more_info";
        public const string Show = "show";
        public const string Hide = "hide";
        public const string KeepEnabled = "keep_enabled";
        public const string DisableDevice = "disable_for_device";


        public const string StartNewTransfer = "start_new_transfer";
        public const string AllTransfers = "all_transfers";
        public const string TransferReview = "transfer_review";

        /// <summary>
        /// CancelRenaming holds the generic "cancel" and SaveDeviceNickname holds "save", so only
        /// RenamePrompt and RenameDevice are specific to renaming.
        /// </summary>
        public const string ResetToNordname = "reset_to_nordname";
        public const string RenamePrompt = "rename_prompt";
        public const string RenameDevice = "rename_device";
        public const string CancelRenaming = "cancel";
        public const string SaveDeviceNickname = "save";

        /// <summary>
        /// The two download-location values share the "_meshnet_downloads_location" ending and
        /// differ by "change" against "save_new". MeshnetName holds the bare "meshnet".
        /// </summary>
        public const string CloseSettingsBanner = "close_settings_banner";
        public const string GoToSettings = "go_to_settings";
        public const string FileSharingContextMenu = "file_sharing_context_menu";
        public const string MeshnetSettings = "meshnet_settings";
        public const string ChangeMeshnetDownloadsLocation = "change_meshnet_downloads_location";
        public const string SaveNewMeshnetDownloadsLocation = "save_new_meshnet_downloads_location";
        public const string MeshnetName = "meshnet";
    }

    public static class NotificationCenter
    {
        public const string DynamicContentNotification = "signup_attempt";
    }

    public static class Onboarding
    {
        public const string SurveyScreen = "onboarding_survey_screen";
        public const string ConnectionScreen = "onboarding_connection_screen";
        public const string DarkWebMonitorScreen = "onboarding_dwm_screen";
        public const string ReadyToConnectScreen = "onboarding_connection_screen";
        public const string ReadyToConnectBlock = "onboarding_connection_block";
        public const string SurveyResponse = "survey_response";
        public const string SecureConnection = "secure_connection";
        public const string DailySecurityAndPrivacy = "daily_security_and_privacy";
        public const string SafetyOnPublicNetworks = "safety_on_public_networks";
        public const string ContentAndServices = "content_and_services";
        public const string SecureConnectionOnRestrictedNetworks = "secure_connection_on_restricted_networks";
        public const string Gaming = "gaming";
        public const string Skip = "skip";

        /// <summary>
        /// Holds the same choice values as LeapOnboarding.LeapOnboardingConnections, minus the
        /// dedicated-server choice. SpecificLocationDialog and SecureMyConnection match there too.
        /// </summary>
        public static class Connections
        {
            public const string FastestServerChoice = "fastest_server";
            public const string DedicatedIpChoice = "dedicated_ip";
            public const string SpecificLocationChoice = "specific_location";
            public const string SpecificLocationDialog = "onboarding_connection_specific_location_dialog";
            public const string SecureMyConnection = "secure_my_connection";
        }
    }

    /// <summary>
    /// Reconnect, Continue and Cancel match the replies used by the Meshnet post-quantum prompts.
    /// The disclaimer values combine a "postquantumoff" or "postquantumon" prefix, a "vpnon" or
    /// "vpnoff" segment and "valsalia". Three of the four prefix and VPN combinations appear.
    /// </summary>
    public static class PostQuantum
    {
        public const string Settings = "settings";
        public const string Cancel = "cancel";
        public const string Reconnect = "reconnect";
        public const string Continue = "continue";

        public const string Enable = "postquantum_on";
        public const string Disable = "postquantum_off";
        public const string EnableDisclaimerVpnOn = "postquantumoff_vpnon_valsalia";
        public const string EnableDisclaimerVpnOff = "postquantumoff_vpnoff_valsalia";
        public const string DisableDisclaimerVpnOn = "postquantumon_vpnon_valsalia";
    }

    /// <summary>
    /// Screen and the option element name come first. The four option values equal the onboarding
    /// choice values, so an option event and an onboarding choice can carry the same string.
    /// </summary>
    public static class PreferredLocationSettings
    {
        public const string Screen = "preferred_location";
        public const string PreferredLocationOption = "preferred_location_option";

        public const string FastestServer = "fastest_server";
        public const string SpecificLocation = "specific_location";
        public const string DedicatedIp = "dedicated_ip";
        public const string DedicatedServer = "dedicated_server";
    }

    public static class PrivacyAndTerms
    {
        /// <summary>
        /// Tab is the screen name. Analytics and Advertising hold bare words, separate from the
        /// policy and terms names that follow.
        /// </summary>
        public const string Tab = "privacy_and_terms";
        public const string PrivacyPreferences = "privacy_preferences";
        public const string PrivacyPolicy = "privacy_policy";
        public const string TermsOfService = "terms_of_service";
        public const string AutoRenewalTerms = "auto_renewal_terms";
        public const string AccessibilityStatement = "accessibility_statement";
        public const string Analytics = "analytics";
        public const string Advertising = "advertising";
        public const string SmartBearPrivacyPolicy = "smartbear_privacy_policy";
        public const string BrazePrivacyPolicy = "braze_privacy_policy";
        public const string MozillaPrivacyPolicy = "mozila_privacy_policy";
    }

    public static class ProductHub
    {
        public const string ProductHubMain = "product_hub";
        public const string HomeScreen = "home_screen";
    }

    /// <summary>
    /// Option values under the "protocol_option" element. ValsaLia holds "valsalia", the same
    /// segment that ends the PostQuantum disclaimer values. The last two differ only by "_udp"
    /// against "_tcp".
    /// </summary>
    public static class ProtocolSettings
    {
        public const string Screen = "protocol";
        public const string ProtocolOption = "protocol_option";

        public const string Automatic = "automatic";
        public const string ValsaLia = "valsalia";
        public const string CalroRio = "calrorio";
        public const string OpenVpnUdp = "openvpn_udp";
        public const string OpenVpnTcp = "openvpn_tcp";
    }

    /// <summary>
    /// Refer holds "refer_a_friend", while the top-level ReferAFriendSettingsTab is
    /// "refer_a_friend_settings_tab". The three status values extend Refer's string with a suffix.
    /// </summary>
    public static class ReferAFriend
    {
        public const string Refer = "refer_a_friend";
        public const string ReferralShareMenu = "referral_share_menu";
        public const string ShareReferralLink = "share_referral_link";
        public const string CopyReferralLink = "copy_referral_link";
        public const string ShareViaChannel = "share_via_channel";

        public const string TrialInProgress = "refer_a_friend_trial_in_progress";
        public const string ProgramUnavailable = "refer_a_friend_program_unavailable";
        public const string ProgramGeneralError = "refer_a_friend_program_general_error";
    }

    /// <summary>
    /// Its deep-link members match LoginFlow's with a "signup_" prefix. It has no api, screen or
    /// troubleshooting values.
    /// </summary>
    public static class SignUpFlow
    {
        public const string ExchangeTokenResolvedAttempt = "signup_exchange_token_resolved_attempt";
        public const string Attempt = "signup_attempt";
        public const string UserFailure = "signup_failure_user";
        public const string ReturnFromBrowser = "signup_returned_from_browser";

        public const string DeepProccessingSkipped = "signup_deeplink_processing_skipped";
        public const string DeepLinkSuccess = "signup_deeplink_success";
        public const string DeepLinkSetNewToken = "signup_deeplink_set_new_token";
        public const string DeepLinkEmptyToken = "signup_deeplink_with_empty_token";
        public const string DeepLinkTokenSetException = "signup_deeplink_set_new_token_error";
        public const string DeepLinkFailure = "signup_deeplink_failure";
        public const string DeepLinkFailureUnknown = "signup_deeplink_failure_unknown";
        public const string DeepLinkException = "signup_deeplink_exception";
    }

    /// <summary>
    /// Lowercase one-word channel values; X holds the single letter "x".
    /// </summary>
    public static class Socials
    {
        public const string Facebook = "facebook";
        public const string Messenger = "messenger";
        public const string X = "x";
        public const string WhatsApp = "whatsapp";
        public const string LinkedIn = "linkedin";
        public const string Mail = "mail";
    }

    /// <summary>
    /// Troubleshooter names are split into Generic and PcRestart, each with its own TroubleShooter
    /// value. Their generic actions, "get_help" and "more_info", are shared with other classes.
    /// </summary>
    public static class SplitTunneling
    {
        public static class Generic
        {
            public const string TroubleShooter = "split_tunneling_troubleshooter";
            public const string GetHelp = "get_help";
        }

        public static class PcRestart
        {
            public const string TroubleShooter = "split_tunneling_pc_restart";
            public const string RestartNow = "restart_now";
            public const string MoreInfo = "more_info";
        }
    }

    /// <summary>
    /// Unavailable carries the "split_tunneling_" prefix, like the troubleshooter values. The other
    /// members are element and action names under Screen.
    /// </summary>
    public static class SplitTunnelingSettings
    {
        public const string Screen = "split_tunneling";
        public const string UseSplitTunneling = "use_split_tunneling";
        public const string ConnectionRule = "connection_rule";
        public const string ExcludeSelectedApps = "exclude_selected_apps";
        public const string IncludeSelectedApps = "include_selected_apps";
        public const string AddApps = "add_apps";
        public const string RemoveApp = "remove_app";
        public const string AllAppsSelectedWarning = "all_apps_selected_warning";
        public const string DismissAllAppsSelectedWarning = "dismiss_all_apps_selected_warning";
        public const string Unavailable = "split_tunneling_unavailable";
        public const string CustomerSupport = "customer_support";
    }

    /// <summary>
    /// Origin values. TpDialog equals the top-level TpDialog ("tp_sub_dialog"), and Settings here
    /// is "settings_my_account", not the top-level "settings".
    /// </summary>
    public static class Subscription
    {
        public static class From
        {
            public const string Settings = "settings_my_account";
            public const string VpnDialog = "vpn_sub_dialog";
            public const string TpDialog = "tp_sub_dialog";
        }
    }

    /// <summary>
    /// Obsolete on the class makes each reference to it, and so to any of its members, compile with
    /// a warning. Several values mix capitals, such as "DWM_homeScreen", so case-sensitive matching
    /// must use them as written.
    /// </summary>
    [System.Obsolete("TODO WVPN-28177 Delete")]
    public static class UcpDarkWebMonitor
    {
        public const string HomeScreen = "DWM_homeScreen";
        public const string BuySubscription = "buy_subscription";
        public const string Enable = "enable_DWM";
        public const string AddEmail = "add_email";
        public const string ManageEmail = "manage_email";
        public const string ReviewResolve = "review_and_resolve_leaks";
        public const string GoToSettings = "go_to_settings";
        public const string AlertReviewResolve = "DWM_alert_review_and_resolve";
        public const string AlertInAppNotification = "DWM_alert_inapp";
        public const string AlertToastNotification = "DWM_alert_toast";
    }

    /// <summary>
    /// Every value here starts with "unknown_", so a single prefix filter captures the whole group.
    /// </summary>
    public static class UnknownFlow
    {
        public const string FailedToGetUserData = "unknown_failed_to_get_user_data";
        public const string InvalidDeepLinkFromNa = "unknown_invalid_deeplink_from_na";
        public const string UrlExpirationFailure = "unknown_url_expired";
        public const string AuthenticationFailure = "unknown_authentication_failed";
        public const string ExchangeEmptyToken = "unknown_deeplink_with_empty_token";
        public const string ExchangeTokenResolutionFailure = "unknown_exchange_token_failed_resolution";
        public const string FailedToSetExchangeToken = "unknown_exchange_token_failed_to_set";
    }

    /// <summary>
    /// PopupOld and Popup differ only by an "_old" suffix, as do UpdateNowOld and UpdateNow in
    /// Actions. The two dialog values end in "_dlg" and differ by "app" against "win".
    /// </summary>
    public static class Updater
    {
        public const string PopupOld = "updater_popup_old";
        public const string Popup = "updater_popup";
        public const string AppRestartRequired = "app_restart_requested";
        public const string SystemRestartRequired = "system_restart_requested";
        public const string SystemRestartRequiredBeforeUpdate = "system_restart_requested_before_update";
        public const string AppLaunchedAfterUpdate = "app_launched_after_update";
        public const string AppShutdownRequested = "app_shutdown_requested_for_update";
        public const string UpdateDialogAppRestart = "update_app_restart_dlg";
        public const string UpdateDialogSystemRestart = "update_win_restart_dlg";

        /// <summary>
        /// Inside Updater, an unqualified Actions means this class, not AnalyticsConsts.Actions.
        /// Cancel and Update repeat strings used elsewhere, "cancel" and "update".
        /// </summary>
        public static class Actions
        {
            public const string Install = "proceed_install";
            public const string UpdateNow = "update_now";
            public const string UpdateNowOld = "update_now_old";
            public const string Update = "update";
            public const string Cancel = "cancel";
        }
    }
}
