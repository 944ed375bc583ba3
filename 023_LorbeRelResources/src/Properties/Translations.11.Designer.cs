namespace LorbeRel.Resources.Properties {
    
    
    public partial class Translations {
        
        public static string TransactionMonitoringAddButtonText {
            get {
                return ResourceManager.GetString("TransactionMonitoringAddButtonText", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringAssetsSectionHeading {
            get {
                return ResourceManager.GetString("TransactionMonitoringAssetsSectionHeading", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringBankAccountsTitle {
            get {
                return ResourceManager.GetString("TransactionMonitoringBankAccountsTitle", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringCardBankAccountsLabel {
            get {
                return ResourceManager.GetString("TransactionMonitoringCardBankAccountsLabel", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringLinkBankAccountText {
            get {
                return ResourceManager.GetString("TransactionMonitoringLinkBankAccountText", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringSubtitle {
            get {
                return ResourceManager.GetString("TransactionMonitoringSubtitle", resourceCulture);
            }
        }
        
        public static string TransactionMonitoringTitle {
            get {
                return ResourceManager.GetString("TransactionMonitoringTitle", resourceCulture);
            }
        }
        
        public static string TroubleshootingContactSupportHeader {
            get {
                return ResourceManager.GetString("TroubleshootingContactSupportHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingContactSupportSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingContactSupportSubheader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDefaultBrowserHeader {
            get {
                return ResourceManager.GetString("TroubleshootingDefaultBrowserHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDefaultBrowserSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingDefaultBrowserSubheader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDiagnosticsHeader {
            get {
                return ResourceManager.GetString("TroubleshootingDiagnosticsHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDiagnosticsSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingDiagnosticsSubheader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDisableBlockersHeader {
            get {
                return ResourceManager.GetString("TroubleshootingDisableBlockersHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingDisableBlockersSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingDisableBlockersSubheader", resourceCulture);
            }
        }
        
        public static string TroubleshootingInternetConnectionContent {
            get {
                return ResourceManager.GetString("TroubleshootingInternetConnectionContent", resourceCulture);
            }
        }
        
        public static string TroubleshootingInternetConnectionHeader {
            get {
                return ResourceManager.GetString("TroubleshootingInternetConnectionHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingInternetConnectionSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingInternetConnectionSubheader", resourceCulture);
            }
        }
        
        public static string TroubleshootingModalHeader {
            get {
                return ResourceManager.GetString("TroubleshootingModalHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingModalSubHeader {
            get {
                return ResourceManager.GetString("TroubleshootingModalSubHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingReinstallHeader {
            get {
                return ResourceManager.GetString("TroubleshootingReinstallHeader", resourceCulture);
            }
        }
        
        public static string TroubleshootingReinstallSubheader {
            get {
                return ResourceManager.GetString("TroubleshootingReinstallSubheader", resourceCulture);
            }
        }
        
        public static string TrustButton {
            get {
                return ResourceManager.GetString("TrustButton", resourceCulture);
            }
        }
        
        public static string TrustedNetworksCurrentNetworkBadge {
            get {
                return ResourceManager.GetString("TrustedNetworksCurrentNetworkBadge", resourceCulture);
            }
        }
        
        public static string TrustedNetworksNoInternetHeading {
            get {
                return ResourceManager.GetString("TrustedNetworksNoInternetHeading", resourceCulture);
            }
        }
        
        public static string TrustedNetworksNoInternetSubheading {
            get {
                return ResourceManager.GetString("TrustedNetworksNoInternetSubheading", resourceCulture);
            }
        }
        
        public static string TrustedNetworksStopTrustingButton {
            get {
                return ResourceManager.GetString("TrustedNetworksStopTrustingButton", resourceCulture);
            }
        }
        
        public static string TrustedNetworksWifiNetworkType {
            get {
                return ResourceManager.GetString("TrustedNetworksWifiNetworkType", resourceCulture);
            }
        }
        
        public static string TrustedWifiAllowLocationAccessButtonText {
            get {
                return ResourceManager.GetString("TrustedWifiAllowLocationAccessButtonText", resourceCulture);
            }
        }
        
        public static string TrustedWifiAllowLocationAccessOpenSettingsButtonText {
            get {
                return ResourceManager.GetString("TrustedWifiAllowLocationAccessOpenSettingsButtonText", resourceCulture);
            }
        }
        
        public static string TrustedWifiAllowLocationAccessSubtitle {
            get {
                return ResourceManager.GetString("TrustedWifiAllowLocationAccessSubtitle", resourceCulture);
            }
        }
        
        public static string TrustedWifiCurrentlyConnectedToText {
            get {
                return ResourceManager.GetString("TrustedWifiCurrentlyConnectedToText", resourceCulture);
            }
        }
        
        public static string TrustedWifiHeaderText {
            get {
                return ResourceManager.GetString("TrustedWifiHeaderText", resourceCulture);
            }
        }
        
        public static string TrustedWifiNotConnectedToWifiText {
            get {
                return ResourceManager.GetString("TrustedWifiNotConnectedToWifiText", resourceCulture);
            }
        }
        
        public static string TrustedWifiSubheaderText {
            get {
                return ResourceManager.GetString("TrustedWifiSubheaderText", resourceCulture);
            }
        }
        
        public static string TrustedWifiToastNotificationHeading {
            get {
                return ResourceManager.GetString("TrustedWifiToastNotificationHeading", resourceCulture);
            }
        }
        
        public static string TrustedWifiToastNotificationSubHeading {
            get {
                return ResourceManager.GetString("TrustedWifiToastNotificationSubHeading", resourceCulture);
            }
        }
        
        public static string TrustedWifiTrustButtonText {
            get {
                return ResourceManager.GetString("TrustedWifiTrustButtonText", resourceCulture);
            }
        }
        
        public static string TrustedWifiUntrustButtonTextNew {
            get {
                return ResourceManager.GetString("TrustedWifiUntrustButtonTextNew", resourceCulture);
            }
        }
        
        public static string TrustNetworkDialogBody {
            get {
                return ResourceManager.GetString("TrustNetworkDialogBody", resourceCulture);
            }
        }
        
        public static string TrustNetworkDialogConfirmButton {
            get {
                return ResourceManager.GetString("TrustNetworkDialogConfirmButton", resourceCulture);
            }
        }
        
        public static string TrustNetworkDialogTitle {
            get {
                return ResourceManager.GetString("TrustNetworkDialogTitle", resourceCulture);
            }
        }
        
        public static string TrustWifiPopupBody {
            get {
                return ResourceManager.GetString("TrustWifiPopupBody", resourceCulture);
            }
        }
        
        public static string TrustWifiPopupTitle {
            get {
                return ResourceManager.GetString("TrustWifiPopupTitle", resourceCulture);
            }
        }
        
        public static string TryAgainText {
            get {
                return ResourceManager.GetString("TryAgainText", resourceCulture);
            }
        }
        
        public static string TryingToConnect {
            get {
                return ResourceManager.GetString("TryingToConnect", resourceCulture);
            }
        }
        
        public static string TurnOnText {
            get {
                return ResourceManager.GetString("TurnOnText", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorAddEmailAddresses {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorAddEmailAddresses", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorAssetManagementButtonText {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorAssetManagementButtonText", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorCouldBeAtRisk {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorCouldBeAtRisk", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorGoToSettings {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorGoToSettings", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorIsActive {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorIsActive", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorIsOff {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorIsOff", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorLeaksDetected {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorLeaksDetected", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorNoLeaksDetected {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorNoLeaksDetected", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorNoSubscriptionButton {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorNoSubscriptionButton", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorReviewAndResolve {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorReviewAndResolve", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorSettingsSubtext {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorSettingsSubtext", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorSettingsTitle {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorSettingsTitle", resourceCulture);
            }
        }
        
        public static string UcpDarkWebMonitorYouAreAtRisk {
            get {
                return ResourceManager.GetString("UcpDarkWebMonitorYouAreAtRisk", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string UnknownElementText {
            get {
                return ResourceManager.GetString("UnknownElementText", resourceCulture);
            }
        }
        
        public static string Unlink {
            get {
                return ResourceManager.GetString("Unlink", resourceCulture);
            }
        }
        
        public static string UpdateAvailableButtonText {
            get {
                return ResourceManager.GetString("UpdateAvailableButtonText", resourceCulture);
            }
        }
        
        public static string UpdateAvailableText {
            get {
                return ResourceManager.GetString("UpdateAvailableText", resourceCulture);
            }
        }
        
        public static string UpdateNowText {
            get {
                return ResourceManager.GetString("UpdateNowText", resourceCulture);
            }
        }
        
        public static string Updater_AppRestartedAfterUpdateButtonText {
            get {
                return ResourceManager.GetString("Updater_AppRestartedAfterUpdateButtonText", resourceCulture);
            }
        }
        
        public static string Updater_AppRestartedAfterUpdateButtonTextExtended {
            get {
                return ResourceManager.GetString("Updater_AppRestartedAfterUpdateButtonTextExtended", resourceCulture);
            }
        }
        
        public static string Updater_AppRestartedAfterUpdateDescription {
            get {
                return ResourceManager.GetString("Updater_AppRestartedAfterUpdateDescription", resourceCulture);
            }
        }
        
        public static string Updater_AppRestartedAfterUpdateTitle {
            get {
                return ResourceManager.GetString("Updater_AppRestartedAfterUpdateTitle", resourceCulture);
            }
        }
        
        public static string Updater_RebootSystemButtonText {
            get {
                return ResourceManager.GetString("Updater_RebootSystemButtonText", resourceCulture);
            }
        }
        
        public static string Updater_RestartAndUpdateText {
            get {
                return ResourceManager.GetString("Updater_RestartAndUpdateText", resourceCulture);
            }
        }
        
        public static string Updater_RestartAppButtonText {
            get {
                return ResourceManager.GetString("Updater_RestartAppButtonText", resourceCulture);
            }
        }
        
        public static string Updater_RestartAppForUpdateDialogDescription {
            get {
                return ResourceManager.GetString("Updater_RestartAppForUpdateDialogDescription", resourceCulture);
            }
        }
        
        public static string Updater_RestartAppForUpdateDialogTitle {
            get {
                return ResourceManager.GetString("Updater_RestartAppForUpdateDialogTitle", resourceCulture);
            }
        }
        
        public static string Updater_RestartSystemUpdateDialogDescription {
            get {
                return ResourceManager.GetString("Updater_RestartSystemUpdateDialogDescription", resourceCulture);
            }
        }
        
        public static string Updater_RestartSystemUpdateDialogTitle {
            get {
                return ResourceManager.GetString("Updater_RestartSystemUpdateDialogTitle", resourceCulture);
            }
        }
        
        public static string Updater_UpdateIsReadyToBeInstalledButtonText {
            get {
                return ResourceManager.GetString("Updater_UpdateIsReadyToBeInstalledButtonText", resourceCulture);
            }
        }
        
        public static string UserSinceText {
            get {
                return ResourceManager.GetString("UserSinceText", resourceCulture);
            }
        }
        
        public static string ValidFromCertificatePopup {
            get {
                return ResourceManager.GetString("ValidFromCertificatePopup", resourceCulture);
            }
        }
        
        public static string ValidToCertificatePopup {
            get {
                return ResourceManager.GetString("ValidToCertificatePopup", resourceCulture);
            }
        }
        
        public static string ValidUntilText {
            get {
                return ResourceManager.GetString("ValidUntilText", resourceCulture);
            }
        }
        
        public static string Verification {
            get {
                return ResourceManager.GetString("Verification", resourceCulture);
            }
        }
        
        public static string VersionDeprecatedDescription {
            get {
                return ResourceManager.GetString("VersionDeprecatedDescription", resourceCulture);
            }
        }
        
        public static string VersionDeprecatedFooter {
            get {
                return ResourceManager.GetString("VersionDeprecatedFooter", resourceCulture);
            }
        }
        
        public static string VersionDeprecatedFooterHyperlink {
            get {
                return ResourceManager.GetString("VersionDeprecatedFooterHyperlink", resourceCulture);
            }
        }
        
        public static string VersionDeprecatedHeader {
            get {
                return ResourceManager.GetString("VersionDeprecatedHeader", resourceCulture);
            }
        }
        
        public static string VersionSeparatorPointAltText {
            get {
                return ResourceManager.GetString("VersionSeparatorPointAltText", resourceCulture);
            }
        }
        
        public static string VirtualServer {
            get {
                return ResourceManager.GetString("VirtualServer", resourceCulture);
            }
        }
        
        public static string VisitHelpCenterForHelp {
            get {
                return ResourceManager.GetString("VisitHelpCenterForHelp", resourceCulture);
            }
        }
        
        public static string VisitSupportCenterButtonText {
            get {
                return ResourceManager.GetString("VisitSupportCenterButtonText", resourceCulture);
            }
        }
        
        public static string VpnConnectionNotValsalia {
            get {
                return ResourceManager.GetString("VpnConnectionNotValsalia", resourceCulture);
            }
        }
        
        public static string VpnConnectionNull {
            get {
                return ResourceManager.GetString("VpnConnectionNull", resourceCulture);
            }
        }
        
        public static string VpnConnectionSettingsTabText {
            get {
                return ResourceManager.GetString("VpnConnectionSettingsTabText", resourceCulture);
            }
        }
        
        public static string VpnProtocolSettingsText {
            get {
                return ResourceManager.GetString("VpnProtocolSettingsText", resourceCulture);
            }
        }
        
        public static string VpnProtocolSubtitle {
            get {
                return ResourceManager.GetString("VpnProtocolSubtitle", resourceCulture);
            }
        }
        
        public static string VpnStatsAverageLineLabel {
            get {
                return ResourceManager.GetString("VpnStatsAverageLineLabel", resourceCulture);
            }
        }
        
        public static string VpnStatsDailyAverageSubheading {
            get {
                return ResourceManager.GetString("VpnStatsDailyAverageSubheading", resourceCulture);
            }
        }
        
        public static string VpnStatsDailyAverageValues {
            get {
                return ResourceManager.GetString("VpnStatsDailyAverageValues", resourceCulture);
            }
        }
        
        public static string VpnStatsDescriptionSubheading {
            get {
                return ResourceManager.GetString("VpnStatsDescriptionSubheading", resourceCulture);
            }
        }
        
        public static string VpnStatsFridayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsFridayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsHeader {
            get {
                return ResourceManager.GetString("VpnStatsHeader", resourceCulture);
            }
        }
        
        public static string VpnStatsMaxValueLabel {
            get {
                return ResourceManager.GetString("VpnStatsMaxValueLabel", resourceCulture);
            }
        }
        
        public static string VpnStatsMinValueLabel {
            get {
                return ResourceManager.GetString("VpnStatsMinValueLabel", resourceCulture);
            }
        }
        
        public static string VpnStatsMondayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsMondayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsSaturdayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsSaturdayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsSegmentLabelNotSecured {
            get {
                return ResourceManager.GetString("VpnStatsSegmentLabelNotSecured", resourceCulture);
            }
        }
        
        public static string VpnStatsSegmentLabelSecured {
            get {
                return ResourceManager.GetString("VpnStatsSegmentLabelSecured", resourceCulture);
            }
        }
        
        public static string VpnStatsSegmentLabelValuePostfix {
            get {
                return ResourceManager.GetString("VpnStatsSegmentLabelValuePostfix", resourceCulture);
            }
        }
        
        public static string VpnStatsSundayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsSundayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsThursdayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsThursdayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingAprilAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingAprilAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingAugustAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingAugustAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingDecemberAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingDecemberAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingFebruaryAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingFebruaryAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingFormat {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingFormat", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingFridayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingFridayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingJanuaryAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingJanuaryAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingJulyAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingJulyAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingJuneAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingJuneAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingMarchAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingMarchAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingMayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingMayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingMondayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingMondayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingNovemberAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingNovemberAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingOctoberAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingOctoberAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingSaturdayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingSaturdayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingSeptemberAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingSeptemberAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingSundayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingSundayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingThursdayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingThursdayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingTuesdayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingTuesdayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTooltipHeadingWednesdayDayOfWeek {
            get {
                return ResourceManager.GetString("VpnStatsTooltipHeadingWednesdayDayOfWeek", resourceCulture);
            }
        }
        
        public static string VpnStatsTuesdayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsTuesdayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsWednesdayAbbreviation {
            get {
                return ResourceManager.GetString("VpnStatsWednesdayAbbreviation", resourceCulture);
            }
        }
        
        public static string VpnStatsWeeklyUseDifferencePercentage {
            get {
                return ResourceManager.GetString("VpnStatsWeeklyUseDifferencePercentage", resourceCulture);
            }
        }
        
        public static string VpnType {
            get {
                return ResourceManager.GetString("VpnType", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalCriticalSeverityVulnerabilityText {
            get {
                return ResourceManager.GetString("VulnerabilityModalCriticalSeverityVulnerabilityText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalHighSeverityVulnerabilityText {
            get {
                return ResourceManager.GetString("VulnerabilityModalHighSeverityVulnerabilityText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalLowSeverityVulnerabilityText {
            get {
                return ResourceManager.GetString("VulnerabilityModalLowSeverityVulnerabilityText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalMediumSeverityVulnerabilityText {
            get {
                return ResourceManager.GetString("VulnerabilityModalMediumSeverityVulnerabilityText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalRecommendationAvoidUsingText {
            get {
                return ResourceManager.GetString("VulnerabilityModalRecommendationAvoidUsingText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalRecommendationPermissionText {
            get {
                return ResourceManager.GetString("VulnerabilityModalRecommendationPermissionText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalRecommendationUpdateText {
            get {
                return ResourceManager.GetString("VulnerabilityModalRecommendationUpdateText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalRecommendedActionsText {
            get {
                return ResourceManager.GetString("VulnerabilityModalRecommendedActionsText", resourceCulture);
            }
        }
        
        public static string VulnerabilityModalVersionText {
            get {
                return ResourceManager.GetString("VulnerabilityModalVersionText", resourceCulture);
            }
        }
        
        public static string WifiListEmpty {
            get {
                return ResourceManager.GetString("WifiListEmpty", resourceCulture);
            }
        }
        
        public static string WiFiUnsecuredText {
            get {
                return ResourceManager.GetString("WiFiUnsecuredText", resourceCulture);
            }
        }
    }
}
