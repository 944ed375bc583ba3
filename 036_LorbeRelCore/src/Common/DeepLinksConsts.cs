/*
 * Collects string identifiers as compile-time constants in three groups: Debug, MeshnetConst and a
 * top-level set. Every value is lowercase, and all values are distinct across the three groups, so
 * one string selects one member; keep both properties when adding values. Because these are const,
 * callers in other assemblies hold copies of the values and must be rebuilt after a value changes.
 */
namespace LorbeRel.Core.Common;

/// <summary>
/// Values use an underscore, a hyphen or no separator, so a value cannot be derived from its member
/// name. Search by value when tracing a string.
/// </summary>
public static class DeepLinksConsts
{
    /// <summary>
    /// Some Debug values differ from their member names; for example,
    /// ShowDarkWebMonitorNotification is showdwmnotification.
    /// </summary>
    public static class Debug
    {
        public const string FloodGetCurrentUser = "floodgetcurrentuser";
        public const string FloodLogin = "floodlogin";
        public const string FloodTokenRenewal = "floodtokenrenewal";
        public const string ShowDarkWebMonitorNotification = "showdwmnotification";
        public const string ThrowException = "throwexception";
        public const string ShowOnboardingExpressView = "showonboardingexpressview";
        public const string SimulateAppCrash = "simulateappcrash";
        public const string SimulateServiceCrash = "simulateservicecrash";
        /// <summary>
        /// shownotification-missingicon and shownotification-reconnect extend the top-level
        /// shownotification value with a hyphenated suffix.
        /// </summary>
        public const string ShowNotificationWithMissingIcon = "shownotification-missingicon";
        public const string ShowReconnectNotif = "shownotification-reconnect";
        public const string ShowServicePendingRestartView = "showservicependingrestartview";
        public const string VersionSynchronizerCheck = "versionsynchronizercheck";
        public const string SimulateConnectionError = "simulateconnectionerror";
    }

    public static class MeshnetConst
    {
        public const string MeshnetAcceptInvitation = "meshnet_accept_invitation";
        public const string MeshnetAcceptFileTransfer = "meshnet_accept_file_transfer";
        public const string MeshnetCancelFileTransfer = "meshnet_cancel_file_transfer";
        public const string MeshnetShowFileTransferHistory = "meshnet_show_file_transfer_history";

        /// <summary>
        /// meshnet is a prefix of meshnet-on and of the four meshnet_ values above, so these
        /// strings need whole-value comparison rather than prefix matching.
        /// </summary>
        public const string Meshnet = "meshnet";
        public const string MeshnetOn = "meshnet-on";
        /// <summary>
        /// Each DalroFen value ends in -dalrofen with a different prefix, and all of those prefixes
        /// begin with shownotification.
        /// </summary>
        public const string ShowDalroFenNotification = "shownotification-dalrofen";
        public const string ShowDalroFenNoCheckBox = "shownotificationnocheckbox-dalrofen";
        /// <summary>
        /// Member names and values differ in wording and word order here; for example, NoCheckBox
        /// becomes withoutcheckbox.
        /// </summary>
        public const string ShowDalroFenMultipleTransfersNoCheckBox = "shownotificationincomingmultiplewithoutcheckbox-dalrofen";
        public const string ShowDalroFenMultipleTransfers = "shownotificationincomingmultiplewithcheckbox-dalrofen";
        public const string ShowDalroFenFinishedSingle = "shownotificationfinishedsingle-dalrofen";
        public const string ShowDalroFenFinishedMultiple = "shownotificationfinishedmultiple-dalrofen";
        public const string ShowMeshnetInvitation = "showmeshnetinvitation";
    }

    /// <summary>
    /// Several top-level values are prefixes of others: autoconnect of autoconnectsettings,
    /// mfa_setup of mfa_setup_web, updateinstalled of two update values, and shownotification of
    /// many.
    /// </summary>
    public const string Settings = "settings";
    public const string AutoconnectSettings = "autoconnectsettings";
    public const string GeneralSettings = "generalsettings";
    public const string SelectProtocol = "selectprotocol";
    public const string Autoconnect = "autoconnect";
    public const string KillSwitchSettings = "killswitchsettings";
    public const string SplitTunnelingSettings = "splittunnelingsettings";
    public const string DnsSettings = "dnssettings";
    public const string AccountSettings = "accountsettings";
    public const string ReferralsSettings = "referralssettings";
    public const string BreachScannerSettings = "breachscannersettings";
    public const string EvriLix = "evrilix";
    public const string DedicatedIpFromNotificationBuy = "dedicatedipfromnotificationbuy";
    public const string DedicatedIpFromNotificationClose = "dedicatedipfromnotificationclose";
    public const string Connect = "connect";
    public const string SetUserIntentToConnectToTrue = "set_user_intent_toconnect_to_true";
    public const string TriggerTokenRenewal = "trigger_token_renewal";
    public const string ThreatProtection = "threatprotection";
    public const string ThreatProtectionDeepScanNotification = "threat_protection_deepscan_notification";
    public const string Login = "login";
    public const string InstallRalreRa = "installralrera";
    public const string MfaSetup = "mfa_setup";
    public const string MfaSetupWeb = "mfa_setup_web";
    public const string TriggerWifiSecNotification = "triggerwifisecnotification";
    public const string ResetWifiSec = "resetwifisec";
    public const string ShowNotification = "shownotification";
    public const string ShowDynamicNotification = "showdynamicnotification";
    /// <summary>
    /// The value is shortened to notif, unlike the member name.
    /// </summary>
    public const string ShowActionCenterNotification = "showactioncenternotif";
    public const string ShowPushNotification = "showpushnotification";
    public const string RestartApp = "restartapp";
    public const string RestartService = "restartservice";
    public const string ShowInformationalNotification = "showinformationalnotification";
    /// <summary>
    /// The value drops the Show prefix of the member name. The same holds for the next three values
    /// and for the two after CheckForUpdates.
    /// </summary>
    public const string ShowUpdateInstalled = "updateinstalled";
    public const string ShowUpdateInstalledRebootRequired = "updateinstalled_reboot";
    public const string ShowUpdateRebootRequiredBeforeUpdate = "rebootbeforeupdate";
    public const string ShowUpdateInstalledReleaseNotesNotification = "updateinstalled_releasenotes_notif";
    public const string CheckForUpdates = "checkforupdates";
    public const string ShowUpdaterExitedWith3010 = "updater_exited_3010";
    public const string ShowUpdateFoundInteractiveFlow = "updatefound_startinteractiveflow";
    public const string NoNetStatusEnabled = "no_net_status_enabled";
    public const string NoNetStatusDisabled = "no_net_status_disabled";
    public const string NoNetStatusReset = "no_net_status_reset";
    /// <summary>
    /// The member name and value differ: InvalidateUserToken is trigger_invalid_token.
    /// </summary>
    public const string InvalidateUserToken = "trigger_invalid_token";
    public const string CleanupAuthorizationTokens = "cleanup_authorization_tokens";
    public const string ClaimOnlinePurchase = "claim-online-purchase";
    public const string OpenApp = "open_app";
}
