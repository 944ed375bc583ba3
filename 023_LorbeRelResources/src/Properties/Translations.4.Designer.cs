namespace LorbeRel.Resources.Properties {
    public partial class Translations {
        
        public static string IncogniPopupParagraph3 {
            get {
                return ResourceManager.GetString("IncogniPopupParagraph3", resourceCulture);
            }
        }
        
        public static string IncogniPopupPrivacyPolicy {
            get {
                return ResourceManager.GetString("IncogniPopupPrivacyPolicy", resourceCulture);
            }
        }
        
        public static string IncogniPopupTermsOfService {
            get {
                return ResourceManager.GetString("IncogniPopupTermsOfService", resourceCulture);
            }
        }
        
        public static string IncogniPopupTitle {
            get {
                return ResourceManager.GetString("IncogniPopupTitle", resourceCulture);
            }
        }
        
        public static string IncogniTitle {
            get {
                return ResourceManager.GetString("IncogniTitle", resourceCulture);
            }
        }
        
        public static string IncogniViewProgress {
            get {
                return ResourceManager.GetString("IncogniViewProgress", resourceCulture);
            }
        }
        
        public static string InstallUpdateText {
            get {
                return ResourceManager.GetString("InstallUpdateText", resourceCulture);
            }
        }
        
        public static string InternetKillSwitchExplanationHeader {
            get {
                return ResourceManager.GetString("InternetKillSwitchExplanationHeader", resourceCulture);
            }
        }
        
        public static string InternetKillSwitchExplanationText {
            get {
                return ResourceManager.GetString("InternetKillSwitchExplanationText", resourceCulture);
            }
        }
        
        public static string InternetKillSwitchSettingsDescriptionText {
            get {
                return ResourceManager.GetString("InternetKillSwitchSettingsDescriptionText", resourceCulture);
            }
        }
        
        public static string InternetKillSwitchStayInvisibleOnLanText {
            get {
                return ResourceManager.GetString("InternetKillSwitchStayInvisibleOnLanText", resourceCulture);
            }
        }
        
        public static string InternetKillSwitchText {
            get {
                return ResourceManager.GetString("InternetKillSwitchText", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardAutoConnectLocationPoint {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardAutoConnectLocationPoint", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardCleanerDesignPoint {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardCleanerDesignPoint", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardConnectOnePlacePoint {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardConnectOnePlacePoint", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardQuickAccessWidgetsPoint {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardQuickAccessWidgetsPoint", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardSubTitle {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardSubTitle", resourceCulture);
            }
        }
        
        public static string IntroductionNewDashboardTitle {
            get {
                return ResourceManager.GetString("IntroductionNewDashboardTitle", resourceCulture);
            }
        }
        
        public static string InvalidEmailProvided {
            get {
                return ResourceManager.GetString("InvalidEmailProvided", resourceCulture);
            }
        }
        
        public static string InvisibilityOnLanDescription {
            get {
                return ResourceManager.GetString("InvisibilityOnLanDescription", resourceCulture);
            }
        }
        
        public static string InvisibilityOnLanText {
            get {
                return ResourceManager.GetString("InvisibilityOnLanText", resourceCulture);
            }
        }
        
        public static string InviteLimitReachedText {
            get {
                return ResourceManager.GetString("InviteLimitReachedText", resourceCulture);
            }
        }
        
        public static string InviteWeeklyLimitReachedText {
            get {
                return ResourceManager.GetString("InviteWeeklyLimitReachedText", resourceCulture);
            }
        }
        
        public static string IpsInsightsLoading {
            get {
                return ResourceManager.GetString("IpsInsightsLoading", resourceCulture);
            }
        }
        
        public static string IssuedByCertificatePopup {
            get {
                return ResourceManager.GetString("IssuedByCertificatePopup", resourceCulture);
            }
        }
        
        public static string IssuedToCertificatePopup {
            get {
                return ResourceManager.GetString("IssuedToCertificatePopup", resourceCulture);
            }
        }
        
        public static string ItemNotFoundPopupText {
            get {
                return ResourceManager.GetString("ItemNotFoundPopupText", resourceCulture);
            }
        }
        
        public static string ItemNotFoundPopupTitle {
            get {
                return ResourceManager.GetString("ItemNotFoundPopupTitle", resourceCulture);
            }
        }
        
        public static string KeepText {
            get {
                return ResourceManager.GetString("KeepText", resourceCulture);
            }
        }
        
        public static string KillSwitch {
            get {
                return ResourceManager.GetString("KillSwitch", resourceCulture);
            }
        }
        
        public static string KillSwitchAppsListEmpty {
            get {
                return ResourceManager.GetString("KillSwitchAppsListEmpty", resourceCulture);
            }
        }
        
        public static string KillSwitchAppsListEmptyDesc {
            get {
                return ResourceManager.GetString("KillSwitchAppsListEmptyDesc", resourceCulture);
            }
        }
        
        public static string KillSwitchDescText {
            get {
                return ResourceManager.GetString("KillSwitchDescText", resourceCulture);
            }
        }
        
        public static string KillSwitchSettingsTabSubtitleText {
            get {
                return ResourceManager.GetString("KillSwitchSettingsTabSubtitleText", resourceCulture);
            }
        }
        
        public static string KillSwitchSettingsTabTitleText {
            get {
                return ResourceManager.GetString("KillSwitchSettingsTabTitleText", resourceCulture);
            }
        }
        
        public static string Later {
            get {
                return ResourceManager.GetString("Later", resourceCulture);
            }
        }
        
        public static string LeapOnboardingConnectToHeading {
            get {
                return ResourceManager.GetString("LeapOnboardingConnectToHeading", resourceCulture);
            }
        }
        
        public static string LeapOnboardingDarkWebMonitorTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingDarkWebMonitorTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingNextButton {
            get {
                return ResourceManager.GetString("LeapOnboardingNextButton", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireContentAndServices {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireContentAndServices", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireDailyPrivacyAndSecurity {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireDailyPrivacyAndSecurity", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireGaming {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireGaming", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireRestrictedNetworks {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireRestrictedNetworks", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireSafetyOnPublicNetworks {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireSafetyOnPublicNetworks", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireStepTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireStepTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingQuestionnaireSubtitle {
            get {
                return ResourceManager.GetString("LeapOnboardingQuestionnaireSubtitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingSkipButton {
            get {
                return ResourceManager.GetString("LeapOnboardingSkipButton", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionAdjustSettingsButton {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionAdjustSettingsButton", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAdBlockerDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAdBlockerDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAdBlockerTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAdBlockerTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAdvancedBrowsingDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAdvancedBrowsingDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAdvancedBrowsingTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAdvancedBrowsingTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAniMalwareDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAniMalwareDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepAniMalwareTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepAniMalwareTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionCustomizeStepTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionCustomizeStepTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionFirefoxDemanderDescription {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionFirefoxDemanderDescription", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionFirefoxDemanderTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionFirefoxDemanderTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionRestartNowButton {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionRestartNowButton", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionSkipButton {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionSkipButton", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionTitle {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionTitle", resourceCulture);
            }
        }
        
        public static string LeapOnboardingThreatProtectionTitleFollowUp {
            get {
                return ResourceManager.GetString("LeapOnboardingThreatProtectionTitleFollowUp", resourceCulture);
            }
        }
        
        public static string LearnMoreText {
            get {
                return ResourceManager.GetString("LearnMoreText", resourceCulture);
            }
        }
        
        public static string LiteReconnectReconnectButtonText {
            get {
                return ResourceManager.GetString("LiteReconnectReconnectButtonText", resourceCulture);
            }
        }
        
        public static string LiteReconnectSkipButtonText {
            get {
                return ResourceManager.GetString("LiteReconnectSkipButtonText", resourceCulture);
            }
        }
        
        public static string LiteReconnectTurnOffDescription {
            get {
                return ResourceManager.GetString("LiteReconnectTurnOffDescription", resourceCulture);
            }
        }
        
        public static string LiteReconnectTurnOffTitle {
            get {
                return ResourceManager.GetString("LiteReconnectTurnOffTitle", resourceCulture);
            }
        }
        
        public static string LiteReconnectTurnOnDescription {
            get {
                return ResourceManager.GetString("LiteReconnectTurnOnDescription", resourceCulture);
            }
        }
        
        public static string LiteReconnectTurnOnTitle {
            get {
                return ResourceManager.GetString("LiteReconnectTurnOnTitle", resourceCulture);
            }
        }
        
        public static string LoginErrorBody_TryAgain {
            get {
                return ResourceManager.GetString("LoginErrorBody_TryAgain", resourceCulture);
            }
        }
        
        public static string LoginErrorHeader {
            get {
                return ResourceManager.GetString("LoginErrorHeader", resourceCulture);
            }
        }
        
        public static string LoginErrorHeader_CouldNotLogIn {
            get {
                return ResourceManager.GetString("LoginErrorHeader_CouldNotLogIn", resourceCulture);
            }
        }
        
        public static string LoginHeaderText {
            get {
                return ResourceManager.GetString("LoginHeaderText", resourceCulture);
            }
        }
        
        public static string LoginNoNetDescription {
            get {
                return ResourceManager.GetString("LoginNoNetDescription", resourceCulture);
            }
        }
        
        public static string LoginNoNetHeader {
            get {
                return ResourceManager.GetString("LoginNoNetHeader", resourceCulture);
            }
        }
        
        public static string LoginPrimaryButtonText {
            get {
                return ResourceManager.GetString("LoginPrimaryButtonText", resourceCulture);
            }
        }
        
        public static string LoginSecondaryButtonText {
            get {
                return ResourceManager.GetString("LoginSecondaryButtonText", resourceCulture);
            }
        }
        
        public static string LoginTroubleshootingHeading {
            get {
                return ResourceManager.GetString("LoginTroubleshootingHeading", resourceCulture);
            }
        }
        
        public static string LoginViewDisableKillSwitchExplanationText {
            get {
                return ResourceManager.GetString("LoginViewDisableKillSwitchExplanationText", resourceCulture);
            }
        }
        
        public static string LoginViewDisableKillSwitchHeadingText {
            get {
                return ResourceManager.GetString("LoginViewDisableKillSwitchHeadingText", resourceCulture);
            }
        }
        
        public static string LoginViewHeader {
            get {
                return ResourceManager.GetString("LoginViewHeader", resourceCulture);
            }
        }
        
        public static string LoginViewNoNetExplanationText {
            get {
                return ResourceManager.GetString("LoginViewNoNetExplanationText", resourceCulture);
            }
        }
        
        public static string LoginViewNoNetHeader {
            get {
                return ResourceManager.GetString("LoginViewNoNetHeader", resourceCulture);
            }
        }
        
        public static string LoginViewWithTroubleShootingDisableKillSwitchExplanationText {
            get {
                return ResourceManager.GetString("LoginViewWithTroubleShootingDisableKillSwitchExplanationText", resourceCulture);
            }
        }
        
        public static string LoginViewWithTroubleShootingDisableKillSwitchHeadingText {
            get {
                return ResourceManager.GetString("LoginViewWithTroubleShootingDisableKillSwitchHeadingText", resourceCulture);
            }
        }
        
        public static string LogOutButtonText {
            get {
                return ResourceManager.GetString("LogOutButtonText", resourceCulture);
            }
        }
        
        public static string LogoutWithKillSwitchEnabledMessage {
            get {
                return ResourceManager.GetString("LogoutWithKillSwitchEnabledMessage", resourceCulture);
            }
        }
        
        public static string LogOutWithSpaceInbetween {
            get {
                return ResourceManager.GetString("LogOutWithSpaceInbetween", resourceCulture);
            }
        }
        
        public static string LogoutWithVpnText {
            get {
                return ResourceManager.GetString("LogoutWithVpnText", resourceCulture);
            }
        }
        
        public static string MaliciousFileQuarantinedPopupAutoDeleteDescription {
            get {
                return ResourceManager.GetString("MaliciousFileQuarantinedPopupAutoDeleteDescription", resourceCulture);
            }
        }
        
        public static string MaliciousFileQuarantinedPopupCaption {
            get {
                return ResourceManager.GetString("MaliciousFileQuarantinedPopupCaption", resourceCulture);
            }
        }
        
        public static string MaliciousFileQuarantinedPopupFileLabel {
            get {
                return ResourceManager.GetString("MaliciousFileQuarantinedPopupFileLabel", resourceCulture);
            }
        }
        
        public static string MaliciousFileQuarantinedPopupSecondCaption {
            get {
                return ResourceManager.GetString("MaliciousFileQuarantinedPopupSecondCaption", resourceCulture);
            }
        }
        
        public static string MaliciousFilesAllowedModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesAllowedModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesCorruptedDescription {
            get {
                return ResourceManager.GetString("MaliciousFilesCorruptedDescription", resourceCulture);
            }
        }
        
        public static string MaliciousFilesCorruptedModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesCorruptedModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDeletedModalCloseButtonText {
            get {
                return ResourceManager.GetString("MaliciousFilesDeletedModalCloseButtonText", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDeletedModalScanAnalysisHeading {
            get {
                return ResourceManager.GetString("MaliciousFilesDeletedModalScanAnalysisHeading", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDeletedModalScanCompletedLabel {
            get {
                return ResourceManager.GetString("MaliciousFilesDeletedModalScanCompletedLabel", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDeletedModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesDeletedModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDeletionFailedModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesDeletionFailedModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDoubleExtensionDescription {
            get {
                return ResourceManager.GetString("MaliciousFilesDoubleExtensionDescription", resourceCulture);
            }
        }
        
        public static string MaliciousFilesDoubleExtensionModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesDoubleExtensionModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesFileNotFoundDescription {
            get {
                return ResourceManager.GetString("MaliciousFilesFileNotFoundDescription", resourceCulture);
            }
        }
        
        public static string MaliciousFilesFileNotFoundModalTitle {
            get {
                return ResourceManager.GetString("MaliciousFilesFileNotFoundModalTitle", resourceCulture);
            }
        }
        
        public static string MaliciousFilesModalOpeningFailedSubheading {
            get {
                return ResourceManager.GetString("MaliciousFilesModalOpeningFailedSubheading", resourceCulture);
            }
        }
        
        public static string MaliciousFilesProtectionHistoryModal {
            get {
                return ResourceManager.GetString("MaliciousFilesProtectionHistoryModal", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalBlockedDescription {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalBlockedDescription", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalBlockedTitle {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalBlockedTitle", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalBlockPageButtonText {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalBlockPageButtonText", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalBlockWebsiteButtonText {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalBlockWebsiteButtonText", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalUnblockedDescription {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalUnblockedDescription", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalUnblockedTitle {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalUnblockedTitle", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalUnblockPageButtonText {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalUnblockPageButtonText", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesModalUnblockWebsiteButtonText {
            get {
                return ResourceManager.GetString("MaliciousWebsitesModalUnblockWebsiteButtonText", resourceCulture);
            }
        }
        
        public static string MaliciousWebsitesProtectionHistoryModal {
            get {
                return ResourceManager.GetString("MaliciousWebsitesProtectionHistoryModal", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupAlwaysDeleteMaliciousFiles {
            get {
                return ResourceManager.GetString("MalwareScannerPopupAlwaysDeleteMaliciousFiles", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupCaption {
            get {
                return ResourceManager.GetString("MalwareScannerPopupCaption", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupDeleteFile {
            get {
                return ResourceManager.GetString("MalwareScannerPopupDeleteFile", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupKeepFile {
            get {
                return ResourceManager.GetString("MalwareScannerPopupKeepFile", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupRestoreFile {
            get {
                return ResourceManager.GetString("MalwareScannerPopupRestoreFile", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupSettingModificationInfo {
            get {
                return ResourceManager.GetString("MalwareScannerPopupSettingModificationInfo", resourceCulture);
            }
        }
        
        public static string MalwareScannerPopupTitle {
            get {
                return ResourceManager.GetString("MalwareScannerPopupTitle", resourceCulture);
            }
        }
        
        public static string MalwareScannerSettingsCloudBasedScannerSubtitle {
            get {
                return ResourceManager.GetString("MalwareScannerSettingsCloudBasedScannerSubtitle", resourceCulture);
            }
        }
        
        public static string MalwareScannerSettingsMalwareScannerSubtitle {
            get {
                return ResourceManager.GetString("MalwareScannerSettingsMalwareScannerSubtitle", resourceCulture);
            }
        }
        
        public static string ManageDevices {
            get {
                return ResourceManager.GetString("ManageDevices", resourceCulture);
            }
        }
        
        public static string ManageSubscription {
            get {
                return ResourceManager.GetString("ManageSubscription", resourceCulture);
            }
        }
        
        public static string ManualSelectionChooseLocationLeapOnboarding {
            get {
                return ResourceManager.GetString("ManualSelectionChooseLocationLeapOnboarding", resourceCulture);
            }
        }
        
        public static string MapCollapseButtonAltText {
            get {
                return ResourceManager.GetString("MapCollapseButtonAltText", resourceCulture);
            }
        }
        
        public static string MapExpandButtonAltText {
            get {
                return ResourceManager.GetString("MapExpandButtonAltText", resourceCulture);
            }
        }
        
        public static string MapItemToolTipTextConnectedTo {
            get {
                return ResourceManager.GetString("MapItemToolTipTextConnectedTo", resourceCulture);
            }
        }
        
        public static string MapItemToolTipTextConnecting {
            get {
                return ResourceManager.GetString("MapItemToolTipTextConnecting", resourceCulture);
            }
        }
        
        public static string MapItemToolTipTextConnectTo {
            get {
                return ResourceManager.GetString("MapItemToolTipTextConnectTo", resourceCulture);
            }
        }
        
        public static string MapItemToolTipTextZoom {
            get {
                return ResourceManager.GetString("MapItemToolTipTextZoom", resourceCulture);
            }
        }
        
        public static string MapLabel {
            get {
                return ResourceManager.GetString("MapLabel", resourceCulture);
            }
        }
        
        public static string MapViewAltText {
            get {
                return ResourceManager.GetString("MapViewAltText", resourceCulture);
            }
        }
        
        public static string MapZoomInButtonAltText {
            get {
                return ResourceManager.GetString("MapZoomInButtonAltText", resourceCulture);
            }
        }
        
        public static string MapZoomOutButtonAltText {
            get {
                return ResourceManager.GetString("MapZoomOutButtonAltText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubDedicatedIpDescription {
            get {
                return ResourceManager.GetString("MarketingProductHubDedicatedIpDescription", resourceCulture);
            }
        }
        
        public static string MarketingProductHubDedicatedIpText {
            get {
                return ResourceManager.GetString("MarketingProductHubDedicatedIpText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniBannerBadgeText {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniBannerBadgeText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniBannerCTA {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniBannerCTA", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniBannerHyperlinkText {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniBannerHyperlinkText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniBannerSubtitle {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniBannerSubtitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniBannerTitle {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniBannerTitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniDescription {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniDescription", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniDisclaimer {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniDisclaimer", resourceCulture);
            }
        }
        
        public static string MarketingProductHubIncogniText {
            get {
                return ResourceManager.GetString("MarketingProductHubIncogniText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubLearnMoreCTA {
            get {
                return ResourceManager.GetString("MarketingProductHubLearnMoreCTA", resourceCulture);
            }
        }
        
        public static string MarketingProductHubEvriLixDescription {
            get {
                return ResourceManager.GetString("MarketingProductHubEvriLixDescription", resourceCulture);
            }
        }
        
        public static string MarketingProductHubEvriLixText {
            get {
                return ResourceManager.GetString("MarketingProductHubEvriLixText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubRalreRaDescription {
            get {
                return ResourceManager.GetString("MarketingProductHubRalreRaDescription", resourceCulture);
            }
        }
        
        public static string MarketingProductHubRalreRaText {
            get {
                return ResourceManager.GetString("MarketingProductHubRalreRaText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubMelranexProtectDescription {
            get {
                return ResourceManager.GetString("MarketingProductHubMelranexProtectDescription", resourceCulture);
            }
        }
        
        public static string MarketingProductHubMelranexProtectDisclaimer {
            get {
                return ResourceManager.GetString("MarketingProductHubMelranexProtectDisclaimer", resourceCulture);
            }
        }
        
        public static string MarketingProductHubMelranexProtectText {
            get {
                return ResourceManager.GetString("MarketingProductHubMelranexProtectText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubOtherProductsTitle {
            get {
                return ResourceManager.GetString("MarketingProductHubOtherProductsTitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubSailySubtitle {
            get {
                return ResourceManager.GetString("MarketingProductHubSailySubtitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubSailyTitle {
            get {
                return ResourceManager.GetString("MarketingProductHubSailyTitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubSubtitle {
            get {
                return ResourceManager.GetString("MarketingProductHubSubtitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubTitle {
            get {
                return ResourceManager.GetString("MarketingProductHubTitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubToolTip {
            get {
                return ResourceManager.GetString("MarketingProductHubToolTip", resourceCulture);
            }
        }
        
        public static string MarketingProductHubVpnRenewBannerBadgeText {
            get {
                return ResourceManager.GetString("MarketingProductHubVpnRenewBannerBadgeText", resourceCulture);
            }
        }
        
        public static string MarketingProductHubVpnRenewBannerCTA {
            get {
                return ResourceManager.GetString("MarketingProductHubVpnRenewBannerCTA", resourceCulture);
            }
        }
        
        public static string MarketingProductHubVpnRenewBannerSubtitle {
            get {
                return ResourceManager.GetString("MarketingProductHubVpnRenewBannerSubtitle", resourceCulture);
            }
        }
        
        public static string MarketingProductHubVpnRenewBannerTitle {
            get {
                return ResourceManager.GetString("MarketingProductHubVpnRenewBannerTitle", resourceCulture);
            }
        }
        
        public static string MeshnetAccessLocalNetwork {
            get {
                return ResourceManager.GetString("MeshnetAccessLocalNetwork", resourceCulture);
            }
        }
        
        public static string MeshnetAccessPeerNetwork {
            get {
                return ResourceManager.GetString("MeshnetAccessPeerNetwork", resourceCulture);
            }
        }
        
        public static string MeshnetAllowLocalNetworkAccessCheckboxSubtitleText {
            get {
                return ResourceManager.GetString("MeshnetAllowLocalNetworkAccessCheckboxSubtitleText", resourceCulture);
            }
        }
        
        public static string MeshnetAllowLocalNetworkAccessCheckboxText {
            get {
                return ResourceManager.GetString("MeshnetAllowLocalNetworkAccessCheckboxText", resourceCulture);
            }
        }
        
        public static string MeshnetAllowTrafficRoutingCheckboxText {
            get {
                return ResourceManager.GetString("MeshnetAllowTrafficRoutingCheckboxText", resourceCulture);
            }
        }
        
        public static string MeshnetAlwaysAcceptFilesPermission {
            get {
                return ResourceManager.GetString("MeshnetAlwaysAcceptFilesPermission", resourceCulture);
            }
        }
        
        public static string MeshnetBreadcrumbTitle {
            get {
                return ResourceManager.GetString("MeshnetBreadcrumbTitle", resourceCulture);
            }
        }
        
        public static string MeshnetCancelInvitationDialogDescription {
            get {
                return ResourceManager.GetString("MeshnetCancelInvitationDialogDescription", resourceCulture);
            }
        }
        
        public static string MeshnetCancelInvitationDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetCancelInvitationDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetCancelInvitationDialogYesButton {
            get {
                return ResourceManager.GetString("MeshnetCancelInvitationDialogYesButton", resourceCulture);
            }
        }
        
        public static string MeshnetCancelInvitationGenericErrorDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetCancelInvitationGenericErrorDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetCannotBeTurnedOnConflictingABPDialogBody {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingABPDialogBody", resourceCulture);
            }
        }
        
        public static string MeshnetCannotBeTurnedOnConflictingABPDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingABPDialogHeader", resourceCulture);
            }
        }
    }
}
