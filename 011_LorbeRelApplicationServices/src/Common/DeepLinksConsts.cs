/*
 * Gathers deep-link action names as string constants: one scheme prefix, the top-level actions,
 * and two nested groups reached as DeepLinksConsts.Debug and DeepLinksConsts.MeshnetConst. C#
 * const values are copied into each calling assembly at build time, so a changed value reaches
 * other assemblies only once they are rebuilt. Values mix joined lowercase, underscores and
 * hyphens, and several differ from their member names, so no value can be derived from its name by
 * one rule.
 */
namespace LorbeRel.Application.Services.Common;
public static class DeepLinksConsts
{
    /// <summary>
    /// The only value ending in "://"; every other constant is a bare action name without a scheme.
    /// </summary>
    public const string DeepLinkProtocol = "lorberel://";
    public const string DedicatedIpFromNotificationBuy = "dedicatedipfromnotificationbuy";
    public const string DedicatedIpFromNotificationClose = "dedicatedipfromnotificationclose";
    public const string Connect = "connect";
    public const string SetUserIntentToConnectToTrue = "set_user_intent_toconnect_to_true";
    public const string TriggerTokenRenewal = "trigger_token_renewal";
    public const string ThreatProtectionMakeTokenInvalid = "threat_protection_make_token_invalid";
    public const string ThreatProtection = "threatprotection";
    public const string ThreatProtectionDeepScanNotification = "threat_protection_deepscan_notification";
    public const string Login = "login";
    public const string LoginWithToken = "login_with_token";
    public const string MfaSetup = "mfa_setup";
    public const string MfaSetupWeb = "mfa_setup_web";
    /// <summary>
    /// These three values are the member names in lowercase with no separators, all starting with
    /// triggernc.
    /// </summary>
    public const string TriggerNcUserServiceUpdate = "triggerncuserserviceupdate";
    public const string TriggerNcDedicatedServerUpdate = "triggerncdedicatedserverupdate";
    public const string TriggerNcUserProductUpdate = "triggerncuserproductupdate";
    public const string TriggerWifiSecNotification = "triggerwifisecnotification";
    public const string ResetWifiSec = "resetwifisec";
    public const string ShowNotification = "shownotification";
    public const string ShowDynamicNotification = "showdynamicnotification";
    /// <summary>
    /// The value shortens notification to "notif", so it differs from the member name.
    /// </summary>
    public const string ShowActionCenterNotification = "showactioncenternotif";
    public const string ShowPushNotification = "showpushnotification";
    public const string RestartApp = "restartapp";
    public const string RestartService = "restartservice";
    public const string ShowInformationalNotification = "showinformationalnotification";
    /// <summary>
    /// The update values drop the Show prefix and add their own suffixes: ShowUpdateInstalled is
    /// "updateinstalled", ShowUpdateInstalledRebootRequired is "updateinstalled_reboot", and
    /// ShowUpdateRebootRequiredBeforeUpdate is "rebootbeforeupdate".
    /// </summary>
    public const string ShowUpdateInstalled = "updateinstalled";
    public const string ShowUpdateInstalledRebootRequired = "updateinstalled_reboot";
    public const string ShowUpdateRebootRequiredBeforeUpdate = "rebootbeforeupdate";
    public const string ShowUpdateInstalledReleaseNotesNotification = "updateinstalled_releasenotes_notif";
    public const string CheckForUpdates = "checkforupdates";
    public const string ShowUpdaterExitedWith3010 = "updater_exited_3010"; //Reboot required
    public const string ShowUpdateFoundInteractiveFlow = "updatefound_startinteractiveflow";
    public const string NoNetStatusEnabled = "no_net_status_enabled";
    public const string NoNetStatusDisabled = "no_net_status_disabled";
    public const string NoNetStatusReset = "no_net_status_reset";
    /// <summary>
    /// Named InvalidateUserToken, but its value starts with trigger_, so search by the value when
    /// tracing its uses.
    /// </summary>
    public const string InvalidateUserToken = "trigger_invalid_token";
    public const string CleanupAuthorizationTokens = "cleanup_authorization_tokens";
    public const string LoginErrorNoInternet = "login_error_no_internet";
    public const string LoginError = "login_error";
    public const string RegisterErrorNoInternet = "register_error_no_internet";
    public const string RegisterError = "register_error";
    public const string DeepLinkLoginError = "deep_link_login_error";
    public const string LoginScreenError = "login_screen_error";
    public const string MockVpnStatisticsThisWeekDailyUse = "mock_vpn_statistics_this_week_daily_use";
    public const string MockVpnStatisticsPreviousWeekDailyUse = "mock_vpn_statistics_previous_week_daily_use";
    public const string DedicatedServersActivating = "dedicated_servers_activating";
    public const string DedicatedServersCouldNotConnect = "dedicated_servers_could_not_connect";
    public const string DedicatedServersTooManyConnections = "dedicated_servers_too_many_connections";
    public const string PriorityInAppNotification = "priority_in_app_notification";
    /// <summary>
    /// The only top-level value that uses hyphens as separators.
    /// </summary>
    public const string OverrideMqttBroker = "override-mqtt-broker";
    public const string OpenLoginTroubleshooting = "open_login_troubleshooting";
    /// <summary>
    /// Named TriggerRetry, yet its value starts with no_net_ like the three NoNetStatus values
    /// above.
    /// </summary>
    public const string TriggerRetry = "no_net_retry";
    public const string RefreshMonitorUi = "refresh_monitor_ui";
    public const string Messages = "messages";

    /// <summary>
    /// Inside DeepLinksConsts the simple name Debug means this nested class and hides
    /// System.Diagnostics.Debug, so code in the class would need a qualified name to reach the
    /// diagnostics type.
    /// </summary>
    public static class Debug
    {
        public const string FloodGetCurrentUser = "floodgetcurrentuser";
        public const string FloodLogin = "floodlogin";
        public const string FloodTokenRenewal = "floodtokenrenewal";
        public const string ShowDarkWebMonitorNotification = "showdwmnotification";
        public const string ShowTransactionMonitoringNotification = "showtransactionmonitoringnotification";
        public const string ShowDigitalFootprintNotification = "showdigitalfootprintnotification";
        public const string ShowDigitalFootprintWalkthrough = "showdigitalfootprintwalkthrough";
        public const string ThrowException = "throwexception";
        public const string SimulateAppCrash = "simulateappcrash";
        public const string SimulateServiceCrash = "simulateservicecrash";
        /// <summary>
        /// These two add a hyphenated suffix to the shownotification value, so each is a separate
        /// string from ShowNotification.
        /// </summary>
        public const string ShowNotificationWithMissingIcon = "shownotification-missingicon";
        public const string ShowReconnectNotif = "shownotification-reconnect";
        public const string ShowServicePendingRestartView = "showservicependingrestartview";
        public const string VersionSynchronizerCheck = "versionsynchronizercheck";
        public const string SimulateConnectionError = "simulateconnectionerror";
    }
    
    /// <summary>
    /// Values here start with meshnet, except the show-notification ones, which start with
    /// shownotification or showmeshnet.
    /// </summary>
    public static class MeshnetConst
    {
        public const string MeshnetAcceptInvitation = "meshnet_accept_invitation";
        public const string MeshnetAcceptFileTransfer = "meshnet_accept_file_transfer";
        public const string MeshnetCancelFileTransfer = "meshnet_cancel_file_transfer";
        public const string MeshnetShowFileTransferHistory = "meshnet_show_file_transfer_history";
        /// <summary>
        /// MeshnetOn adds "-on" with a hyphen to the Meshnet value, unlike the underscored meshnet_
        /// values above.
        /// </summary>
        public const string Meshnet = "meshnet";
        public const string MeshnetOn = "meshnet-on";
        /// <summary>
        /// The dalrofen variants differ in checkbox and single versus multiple transfer layout.
        /// </summary>
        public const string ShowDalroFenNotification = "shownotification-dalrofen";
        public const string ShowDalroFenNoCheckBox = "shownotificationnocheckbox-dalrofen";
        /// <summary>
        /// These values spell out incoming and with or without checkbox, which the member names
        /// leave out; ShowDalroFenMultipleTransfers is the withcheckbox form.
        /// </summary>
        public const string ShowDalroFenMultipleTransfersNoCheckBox = "shownotificationincomingmultiplewithoutcheckbox-dalrofen";
        public const string ShowDalroFenMultipleTransfers = "shownotificationincomingmultiplewithcheckbox-dalrofen";
        public const string ShowDalroFenFinishedSingle = "shownotificationfinishedsingle-dalrofen";
        public const string ShowDalroFenFinishedMultiple = "shownotificationfinishedmultiple-dalrofen";
        public const string ShowMeshnetInvitation = "showmeshnetinvitation";
    }
}
