// The texts the application's services and view models read that the other Translations parts lack (same lookup by name).
namespace LorbeRel.Resources.Properties {
    public partial class Translations {

        public static string AdvancedText {
            get {
                return ResourceManager.GetString("AdvancedText", resourceCulture);
            }
        }

        public static string BreachScannerAcknowledgedLeaksTabHeader {
            get {
                return ResourceManager.GetString("BreachScannerAcknowledgedLeaksTabHeader", resourceCulture);
            }
        }

        public static string BreachScannerActiveLeaksTabHeader {
            get {
                return ResourceManager.GetString("BreachScannerActiveLeaksTabHeader", resourceCulture);
            }
        }

        public static string BreachScannerHeader {
            get {
                return ResourceManager.GetString("BreachScannerHeader", resourceCulture);
            }
        }

        public static string BreachScannerLeakZeroHeader {
            get {
                return ResourceManager.GetString("BreachScannerLeakZeroHeader", resourceCulture);
            }
        }

        public static string BreachScannerLeaksHeader {
            get {
                return ResourceManager.GetString("BreachScannerLeaksHeader", resourceCulture);
            }
        }

        public static string BreachScannerSafeHeader {
            get {
                return ResourceManager.GetString("BreachScannerSafeHeader", resourceCulture);
            }
        }

        public static string BreachScannerSubscribeNow {
            get {
                return ResourceManager.GetString("BreachScannerSubscribeNow", resourceCulture);
            }
        }

        public static string BreachScannerSubscribeNowDescription {
            get {
                return ResourceManager.GetString("BreachScannerSubscribeNowDescription", resourceCulture);
            }
        }

        public static string BreachScannerSubscribeNowHeader {
            get {
                return ResourceManager.GetString("BreachScannerSubscribeNowHeader", resourceCulture);
            }
        }

        public static string ChangeAndReconnect {
            get {
                return ResourceManager.GetString("ChangeAndReconnect", resourceCulture);
            }
        }

        public static string ChangingProtocolWhileConnectedNeedToReconnectAfterwardsOrCancelChange {
            get {
                return ResourceManager.GetString("ChangingProtocolWhileConnectedNeedToReconnectAfterwardsOrCancelChange", resourceCulture);
            }
        }

        public static string ChangingProtocolWillResetAutoConnectPreferencesText {
            get {
                return ResourceManager.GetString("ChangingProtocolWillResetAutoConnectPreferencesText", resourceCulture);
            }
        }

        public static string CheckingPreferencesText {
            get {
                return ResourceManager.GetString("CheckingPreferencesText", resourceCulture);
            }
        }

        public static string ConnectedText {
            get {
                return ResourceManager.GetString("ConnectedText", resourceCulture);
            }
        }

        public static string ConnectingToAnyServerWithThreeDotsText {
            get {
                return ResourceManager.GetString("ConnectingToAnyServerWithThreeDotsText", resourceCulture);
            }
        }

        public static string ConnectingToServerText {
            get {
                return ResourceManager.GetString("ConnectingToServerText", resourceCulture);
            }
        }

        public static string EmailBreachScanner {
            get {
                return ResourceManager.GetString("EmailBreachScanner", resourceCulture);
            }
        }

        public static string FindingBestServerText {
            get {
                return ResourceManager.GetString("FindingBestServerText", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMaxiNotificationBody {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMaxiNotificationBody", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMaxiNotificationCTA {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMaxiNotificationCTA", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMaxiNotificationHeader {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMaxiNotificationHeader", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMiniNotificationBody {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMiniNotificationBody", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMiniNotificationCTA {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMiniNotificationCTA", resourceCulture);
            }
        }

        public static string IndiaServerDiscontinuationMiniNotificationHeader {
            get {
                return ResourceManager.GetString("IndiaServerDiscontinuationMiniNotificationHeader", resourceCulture);
            }
        }

        public static string IpsInsightsIP {
            get {
                return ResourceManager.GetString("IpsInsightsIP", resourceCulture);
            }
        }

        public static string IpsInsightsISP {
            get {
                return ResourceManager.GetString("IpsInsightsISP", resourceCulture);
            }
        }

        public static string LastCheckBreachscanner {
            get {
                return ResourceManager.GetString("LastCheckBreachscanner", resourceCulture);
            }
        }

        public static string LetsGoText {
            get {
                return ResourceManager.GetString("LetsGoText", resourceCulture);
            }
        }

        public static string LorbeRelText {
            get {
                return ResourceManager.GetString("LorbeRelText", resourceCulture);
            }
        }

        public static string MakeMagicDnsPrimary {
            get {
                return ResourceManager.GetString("MakeMagicDnsPrimary", resourceCulture);
            }
        }

        public static string MakeMagicDnsSecondary {
            get {
                return ResourceManager.GetString("MakeMagicDnsSecondary", resourceCulture);
            }
        }

        public static string MeshnetDisableMeshnetToSwitchOutOfValsaLia {
            get {
                return ResourceManager.GetString("MeshnetDisableMeshnetToSwitchOutOfValsaLia", resourceCulture);
            }
        }

        public static string NoNewNotificationsText {
            get {
                return ResourceManager.GetString("NoNewNotificationsText", resourceCulture);
            }
        }

        public static string ObfuscatedTurnOnExplanationText {
            get {
                return ResourceManager.GetString("ObfuscatedTurnOnExplanationText", resourceCulture);
            }
        }

        public static string OpenVPNTCPOnWhileUsingThreatProtectionMessage {
            get {
                return ResourceManager.GetString("OpenVPNTCPOnWhileUsingThreatProtectionMessage", resourceCulture);
            }
        }

        public static string QuickConnectAndGoText {
            get {
                return ResourceManager.GetString("QuickConnectAndGoText", resourceCulture);
            }
        }

        public static string RateConnectionSpeedButtonText {
            get {
                return ResourceManager.GetString("RateConnectionSpeedButtonText", resourceCulture);
            }
        }

        public static string RateConnectionSpeedText {
            get {
                return ResourceManager.GetString("RateConnectionSpeedText", resourceCulture);
            }
        }

        public static string ReconnectOnChangeObfuscatedWhileDisabledPrompt {
            get {
                return ResourceManager.GetString("ReconnectOnChangeObfuscatedWhileDisabledPrompt", resourceCulture);
            }
        }

        public static string ReconnectOnChangeObfuscatedWhileEnabledPrompt {
            get {
                return ResourceManager.GetString("ReconnectOnChangeObfuscatedWhileEnabledPrompt", resourceCulture);
            }
        }

        public static string RemoveRefererFromHistoryConfirmationText {
            get {
                return ResourceManager.GetString("RemoveRefererFromHistoryConfirmationText", resourceCulture);
            }
        }

        public static string RestartForUpdateNotificationActionText {
            get {
                return ResourceManager.GetString("RestartForUpdateNotificationActionText", resourceCulture);
            }
        }

        public static string RestartForUpdateNotificationDescription {
            get {
                return ResourceManager.GetString("RestartForUpdateNotificationDescription", resourceCulture);
            }
        }

        public static string RestartForUpdateNotificationTitle {
            get {
                return ResourceManager.GetString("RestartForUpdateNotificationTitle", resourceCulture);
            }
        }

        public static string ResumeNowText {
            get {
                return ResourceManager.GetString("ResumeNowText", resourceCulture);
            }
        }

        public static string ResumesInText {
            get {
                return ResourceManager.GetString("ResumesInText", resourceCulture);
            }
        }

        public static string RetryNowText {
            get {
                return ResourceManager.GetString("RetryNowText", resourceCulture);
            }
        }

        public static string RetryingInText {
            get {
                return ResourceManager.GetString("RetryingInText", resourceCulture);
            }
        }

        public static string ShowAll {
            get {
                return ResourceManager.GetString("ShowAll", resourceCulture);
            }
        }

        public static string SlowConnectionText {
            get {
                return ResourceManager.GetString("SlowConnectionText", resourceCulture);
            }
        }

        public static string SwitchingToOpenVpnUDPWillDisableObfuscatedText {
            get {
                return ResourceManager.GetString("SwitchingToOpenVpnUDPWillDisableObfuscatedText", resourceCulture);
            }
        }

        public static string SwitchingToValsaLiaWillDisableObfuscatedText {
            get {
                return ResourceManager.GetString("SwitchingToValsaLiaWillDisableObfuscatedText", resourceCulture);
            }
        }

        public static string ThreatProtectionDeprecatedVersionViewSubheader {
            get {
                return ResourceManager.GetString("ThreatProtectionDeprecatedVersionViewSubheader", resourceCulture);
            }
        }

        public static string ThreatProtectionTabName {
            get {
                return ResourceManager.GetString("ThreatProtectionTabName", resourceCulture);
            }
        }

        public static string TotalsBreachesBreachScanner {
            get {
                return ResourceManager.GetString("TotalsBreachesBreachScanner", resourceCulture);
            }
        }

        public static string TurnOff {
            get {
                return ResourceManager.GetString("TurnOff", resourceCulture);
            }
        }

        public static string TurnOffAndReconnect {
            get {
                return ResourceManager.GetString("TurnOffAndReconnect", resourceCulture);
            }
        }

        public static string UpdateInstalledNotificationActionText {
            get {
                return ResourceManager.GetString("UpdateInstalledNotificationActionText", resourceCulture);
            }
        }

        public static string UpdateInstalledNotificationDescription {
            get {
                return ResourceManager.GetString("UpdateInstalledNotificationDescription", resourceCulture);
            }
        }

        public static string UpdateInstalledNotificationTitle {
            get {
                return ResourceManager.GetString("UpdateInstalledNotificationTitle", resourceCulture);
            }
        }

        public static string UpdateIsNotAvailableText {
            get {
                return ResourceManager.GetString("UpdateIsNotAvailableText", resourceCulture);
            }
        }

        public static string WebActivityTabName {
            get {
                return ResourceManager.GetString("WebActivityTabName", resourceCulture);
            }
        }

        public static string YouAreConnectedToServerText {
            get {
                return ResourceManager.GetString("YouAreConnectedToServerText", resourceCulture);
            }
        }

        public static string YouAreNotConnectedText {
            get {
                return ResourceManager.GetString("YouAreNotConnectedText", resourceCulture);
            }
        }
    

        public static string AppVersionTitle {
            get {
                return ResourceManager.GetString("AppVersionTitle", resourceCulture);
            }
        }

        public static string DiscourageBrokerUserVersionSeparator {
            get {
                return ResourceManager.GetString("DiscourageBrokerUserVersionSeparator", resourceCulture);
            }
        }

        public static string FiendShieldSettingsPopupVersionLabel {
            get {
                return ResourceManager.GetString("FiendShieldSettingsPopupVersionLabel", resourceCulture);
            }
        }
    }
}
