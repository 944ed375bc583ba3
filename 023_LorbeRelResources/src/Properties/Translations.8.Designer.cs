namespace LorbeRel.Resources.Properties {
    public partial class Translations {
        
        public static string ProtectSystemScanCardCheckingForMalwareText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardCheckingForMalwareText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardCheckingForVulnerabilitiesText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardCheckingForVulnerabilitiesText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardFilesScannedText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardFilesScannedText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardFirstScanText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardFirstScanText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardScanNowButtonText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardScanNowButtonText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardStopButtonText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardStopButtonText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardStoppingText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardStoppingText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCardSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCardSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCompleteAllClearHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCompleteAllClearHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCompleteAllClearSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCompleteAllClearSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCompleteThreatFoundSingularHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCompleteThreatFoundSingularHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCompleteThreatsFoundPluralHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCompleteThreatsFoundPluralHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCompleteThreatsFoundSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCompleteThreatsFoundSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCouldNotStartToastGetHelpLinkText {
            get {
                return ResourceManager.GetString("ProtectSystemScanCouldNotStartToastGetHelpLinkText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanCouldNotStartToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanCouldNotStartToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanLowBatteryToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanLowBatteryToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanLowBatteryToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanLowBatteryToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanLowBatteryWarningToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanLowBatteryWarningToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanLowBatteryWarningToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanLowBatteryWarningToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanMalwareScannerOffToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanMalwareScannerOffToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanMalwareScannerOffToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanMalwareScannerOffToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanNoInternetToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanNoInternetToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanNoInternetToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanNoInternetToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanRealTimeProtectionOffToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanRealTimeProtectionOffToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanRealTimeProtectionOffToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanRealTimeProtectionOffToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanRealTimeProtectionOffToastTurnOnButtonText {
            get {
                return ResourceManager.GetString("ProtectSystemScanRealTimeProtectionOffToastTurnOnButtonText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanScannerOffToastGoToSettingsButtonText {
            get {
                return ResourceManager.GetString("ProtectSystemScanScannerOffToastGoToSettingsButtonText", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanScannersOffToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanScannersOffToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanScannersOffToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanScannersOffToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanStoppedForLowBatteryToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanStoppedForLowBatteryToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanStoppedForLowBatteryToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanStoppedForLowBatteryToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanStoppedUnexpectedlyToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanStoppedUnexpectedlyToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanStoppedUnexpectedlyToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanStoppedUnexpectedlyToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanVulnerabilityScannerOffToastHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanVulnerabilityScannerOffToastHeading", resourceCulture);
            }
        }
        
        public static string ProtectSystemScanVulnerabilityScannerOffToastSubHeading {
            get {
                return ResourceManager.GetString("ProtectSystemScanVulnerabilityScannerOffToastSubHeading", resourceCulture);
            }
        }
        
        public static string ProtocolEntrySubheading {
            get {
                return ResourceManager.GetString("ProtocolEntrySubheading", resourceCulture);
            }
        }
        
        public static string ProtocolHeading {
            get {
                return ResourceManager.GetString("ProtocolHeading", resourceCulture);
            }
        }
        
        public static string ProtocolNotSupportedInOvpnConfiguration {
            get {
                return ResourceManager.GetString("ProtocolNotSupportedInOvpnConfiguration", resourceCulture);
            }
        }
        
        public static string ProtocolPageSubheading {
            get {
                return ResourceManager.GetString("ProtocolPageSubheading", resourceCulture);
            }
        }
        
        public static string ProUpdateAppBannerInstallUpdateButtonText {
            get {
                return ResourceManager.GetString("ProUpdateAppBannerInstallUpdateButtonText", resourceCulture);
            }
        }
        
        public static string ProUpdateAppBannerSubtitle {
            get {
                return ResourceManager.GetString("ProUpdateAppBannerSubtitle", resourceCulture);
            }
        }
        
        public static string ProUpdateAppBannerTitle {
            get {
                return ResourceManager.GetString("ProUpdateAppBannerTitle", resourceCulture);
            }
        }
        
        public static string QrCodeWindowSubtitle {
            get {
                return ResourceManager.GetString("QrCodeWindowSubtitle", resourceCulture);
            }
        }
        
        public static string QrCodeWindowTitle {
            get {
                return ResourceManager.GetString("QrCodeWindowTitle", resourceCulture);
            }
        }
        
        public static string QuickConnectConnected {
            get {
                return ResourceManager.GetString("QuickConnectConnected", resourceCulture);
            }
        }
        
        public static string QuickConnectText {
            get {
                return ResourceManager.GetString("QuickConnectText", resourceCulture);
            }
        }
        
        public static string QuitAppText {
            get {
                return ResourceManager.GetString("QuitAppText", resourceCulture);
            }
        }
        
        public static string ReadMoreLinkText {
            get {
                return ResourceManager.GetString("ReadMoreLinkText", resourceCulture);
            }
        }
        
        public static string ReadReferralProgramsTerms {
            get {
                return ResourceManager.GetString("ReadReferralProgramsTerms", resourceCulture);
            }
        }
        
        public static string ReceivingFilesToggle {
            get {
                return ResourceManager.GetString("ReceivingFilesToggle", resourceCulture);
            }
        }
        
        public static string RecentConnections {
            get {
                return ResourceManager.GetString("RecentConnections", resourceCulture);
            }
        }
        
        public static string ReconnectAndContinue {
            get {
                return ResourceManager.GetString("ReconnectAndContinue", resourceCulture);
            }
        }
        
        public static string ReconnectBody {
            get {
                return ResourceManager.GetString("ReconnectBody", resourceCulture);
            }
        }
        
        public static string ReconnectHeader {
            get {
                return ResourceManager.GetString("ReconnectHeader", resourceCulture);
            }
        }
        
        public static string ReconnectNoNetBody {
            get {
                return ResourceManager.GetString("ReconnectNoNetBody", resourceCulture);
            }
        }
        
        public static string ReconnectNoNetHeader {
            get {
                return ResourceManager.GetString("ReconnectNoNetHeader", resourceCulture);
            }
        }
        
        public static string ReconnectText {
            get {
                return ResourceManager.GetString("ReconnectText", resourceCulture);
            }
        }
        
        public static string ReconnectToDnsOffPopupText {
            get {
                return ResourceManager.GetString("ReconnectToDnsOffPopupText", resourceCulture);
            }
        }
        
        public static string ReconnectToDnsOffPopupTitle {
            get {
                return ResourceManager.GetString("ReconnectToDnsOffPopupTitle", resourceCulture);
            }
        }
        
        public static string ReconnectToDnsOnPopupText {
            get {
                return ResourceManager.GetString("ReconnectToDnsOnPopupText", resourceCulture);
            }
        }
        
        public static string ReconnectToDnsOnPopupTitle {
            get {
                return ResourceManager.GetString("ReconnectToDnsOnPopupTitle", resourceCulture);
            }
        }
        
        public static string RecurringDisabledAPIBody {
            get {
                return ResourceManager.GetString("RecurringDisabledAPIBody", resourceCulture);
            }
        }
        
        public static string RecurringDisabledAPIHeader {
            get {
                return ResourceManager.GetString("RecurringDisabledAPIHeader", resourceCulture);
            }
        }
        
        public static string RecurringDisabledAPILinkText {
            get {
                return ResourceManager.GetString("RecurringDisabledAPILinkText", resourceCulture);
            }
        }
        
        public static string ReferAFriendButton {
            get {
                return ResourceManager.GetString("ReferAFriendButton", resourceCulture);
            }
        }
        
        public static string ReferAFriendCopyLink {
            get {
                return ResourceManager.GetString("ReferAFriendCopyLink", resourceCulture);
            }
        }
        
        public static string ReferAFriendEmailBody3Month {
            get {
                return ResourceManager.GetString("ReferAFriendEmailBody3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendEmailSubject3Month {
            get {
                return ResourceManager.GetString("ReferAFriendEmailSubject3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendFacebook {
            get {
                return ResourceManager.GetString("ReferAFriendFacebook", resourceCulture);
            }
        }
        
        public static string ReferAFriendGetInstantRewards {
            get {
                return ResourceManager.GetString("ReferAFriendGetInstantRewards", resourceCulture);
            }
        }
        
        public static string ReferAFriendGetRewardDescription3Month {
            get {
                return ResourceManager.GetString("ReferAFriendGetRewardDescription3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendGetThreeFreeMonths {
            get {
                return ResourceManager.GetString("ReferAFriendGetThreeFreeMonths", resourceCulture);
            }
        }
        
        public static string ReferAFriendGotQuestionsActionText {
            get {
                return ResourceManager.GetString("ReferAFriendGotQuestionsActionText", resourceCulture);
            }
        }
        
        public static string ReferAFriendGotQuestionsHeader {
            get {
                return ResourceManager.GetString("ReferAFriendGotQuestionsHeader", resourceCulture);
            }
        }
        
        public static string ReferAFriendHeaderBody3Month {
            get {
                return ResourceManager.GetString("ReferAFriendHeaderBody3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendInviteAFriendDescription3Month {
            get {
                return ResourceManager.GetString("ReferAFriendInviteAFriendDescription3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendInviteAFriendHeader {
            get {
                return ResourceManager.GetString("ReferAFriendInviteAFriendHeader", resourceCulture);
            }
        }
        
        public static string ReferAFriendLearnMoreSubtitle {
            get {
                return ResourceManager.GetString("ReferAFriendLearnMoreSubtitle", resourceCulture);
            }
        }
        
        public static string ReferAFriendLinkedIn {
            get {
                return ResourceManager.GetString("ReferAFriendLinkedIn", resourceCulture);
            }
        }
        
        public static string ReferAFriendMail {
            get {
                return ResourceManager.GetString("ReferAFriendMail", resourceCulture);
            }
        }
        
        public static string ReferAFriendMessageText3Month {
            get {
                return ResourceManager.GetString("ReferAFriendMessageText3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendMessenger {
            get {
                return ResourceManager.GetString("ReferAFriendMessenger", resourceCulture);
            }
        }
        
        public static string ReferAFriendTabName {
            get {
                return ResourceManager.GetString("ReferAFriendTabName", resourceCulture);
            }
        }
        
        public static string ReferAFriendTabText {
            get {
                return ResourceManager.GetString("ReferAFriendTabText", resourceCulture);
            }
        }
        
        public static string ReferAFriendWaitDescription3Month {
            get {
                return ResourceManager.GetString("ReferAFriendWaitDescription3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendWaitHeader3Month {
            get {
                return ResourceManager.GetString("ReferAFriendWaitHeader3Month", resourceCulture);
            }
        }
        
        public static string ReferAFriendWhatsapp {
            get {
                return ResourceManager.GetString("ReferAFriendWhatsapp", resourceCulture);
            }
        }
        
        public static string ReferAFriendX {
            get {
                return ResourceManager.GetString("ReferAFriendX", resourceCulture);
            }
        }
        
        public static string ReferalHeroHeading {
            get {
                return ResourceManager.GetString("ReferalHeroHeading", resourceCulture);
            }
        }
        
        public static string ReferalHeroSubHeading {
            get {
                return ResourceManager.GetString("ReferalHeroSubHeading", resourceCulture);
            }
        }
        
        public static string ReferalLinkCopiedTooltip {
            get {
                return ResourceManager.GetString("ReferalLinkCopiedTooltip", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableFreeTrialBody {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableFreeTrialBody", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableFreeTrialHeader {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableFreeTrialHeader", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableGeneralBody {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableGeneralBody", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableGeneralHeader {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableGeneralHeader", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableServerErrorBody {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableServerErrorBody", resourceCulture);
            }
        }
        
        public static string ReferralProgramNotAvailableServerErrorHeader {
            get {
                return ResourceManager.GetString("ReferralProgramNotAvailableServerErrorHeader", resourceCulture);
            }
        }
        
        public static string ReferrerModalHideDetailsText {
            get {
                return ResourceManager.GetString("ReferrerModalHideDetailsText", resourceCulture);
            }
        }
        
        public static string ReferrerModalShowDetailsText {
            get {
                return ResourceManager.GetString("ReferrerModalShowDetailsText", resourceCulture);
            }
        }
        
        public static string RemindMeLaterText {
            get {
                return ResourceManager.GetString("RemindMeLaterText", resourceCulture);
            }
        }
        
        public static string RemoveFromHistoryConfirmationCancelButtonText {
            get {
                return ResourceManager.GetString("RemoveFromHistoryConfirmationCancelButtonText", resourceCulture);
            }
        }
        
        public static string RemoveFromHistoryConfirmationRemoveButtonText {
            get {
                return ResourceManager.GetString("RemoveFromHistoryConfirmationRemoveButtonText", resourceCulture);
            }
        }
        
        public static string RemoveFromHistoryConfirmationSubtitle {
            get {
                return ResourceManager.GetString("RemoveFromHistoryConfirmationSubtitle", resourceCulture);
            }
        }
        
        public static string RemoveFromHistoryConfirmationTitle {
            get {
                return ResourceManager.GetString("RemoveFromHistoryConfirmationTitle", resourceCulture);
            }
        }
        
        public static string RemoveText {
            get {
                return ResourceManager.GetString("RemoveText", resourceCulture);
            }
        }
        
        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        public static string RenamingWeeklyLimitReached {
            get {
                return ResourceManager.GetString("RenamingWeeklyLimitReached", resourceCulture);
            }
        }
        
        public static string RenewSubscriptionButton {
            get {
                return ResourceManager.GetString("RenewSubscriptionButton", resourceCulture);
            }
        }
        
        public static string RenewSubscriptionDescriptionAfterEmail {
            get {
                return ResourceManager.GetString("RenewSubscriptionDescriptionAfterEmail", resourceCulture);
            }
        }
        
        public static string RenewSubscriptionDescriptionPreEmail {
            get {
                return ResourceManager.GetString("RenewSubscriptionDescriptionPreEmail", resourceCulture);
            }
        }
        
        public static string RenewSubscriptionTpStandaloneButton {
            get {
                return ResourceManager.GetString("RenewSubscriptionTpStandaloneButton", resourceCulture);
            }
        }
        
        public static string Respond {
            get {
                return ResourceManager.GetString("Respond", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string RunDiagnosticsToolText {
            get {
                return ResourceManager.GetString("RunDiagnosticsToolText", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalBlockButtonText {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalBlockButtonText", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalBlockedDescriptionText {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalBlockedDescriptionText", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalBlockedTitle {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalBlockedTitle", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalUnblockButtonText {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalUnblockButtonText", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalUnblockedDescriptionText {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalUnblockedDescriptionText", resourceCulture);
            }
        }
        
        public static string ScamAndFraudAlertModalUnblockedTitle {
            get {
                return ResourceManager.GetString("ScamAndFraudAlertModalUnblockedTitle", resourceCulture);
            }
        }
        
        public static string ScamCheckerPromotionalBannerSubtitle {
            get {
                return ResourceManager.GetString("ScamCheckerPromotionalBannerSubtitle", resourceCulture);
            }
        }
        
        public static string ScamCheckerPromotionalBannerTitle {
            get {
                return ResourceManager.GetString("ScamCheckerPromotionalBannerTitle", resourceCulture);
            }
        }
        
        public static string SearchCountryChip {
            get {
                return ResourceManager.GetString("SearchCountryChip", resourceCulture);
            }
        }
        
        public static string SearchDedicatedIpChip {
            get {
                return ResourceManager.GetString("SearchDedicatedIpChip", resourceCulture);
            }
        }
        
        public static string SearchDedicatedServerChip {
            get {
                return ResourceManager.GetString("SearchDedicatedServerChip", resourceCulture);
            }
        }
        
        public static string SearchDedicatedServerManageButtonText {
            get {
                return ResourceManager.GetString("SearchDedicatedServerManageButtonText", resourceCulture);
            }
        }
        
        public static string SearchDoubleVpnChip {
            get {
                return ResourceManager.GetString("SearchDoubleVpnChip", resourceCulture);
            }
        }
        
        public static string SearchGroupCities {
            get {
                return ResourceManager.GetString("SearchGroupCities", resourceCulture);
            }
        }
        
        public static string SearchGroupCountries {
            get {
                return ResourceManager.GetString("SearchGroupCountries", resourceCulture);
            }
        }
        
        public static string SearchGroupServers {
            get {
                return ResourceManager.GetString("SearchGroupServers", resourceCulture);
            }
        }
        
        public static string SearchMeshnetChip {
            get {
                return ResourceManager.GetString("SearchMeshnetChip", resourceCulture);
            }
        }
        
        public static string SearchMeshnetServerListHeading {
            get {
                return ResourceManager.GetString("SearchMeshnetServerListHeading", resourceCulture);
            }
        }
        
        public static string SearchObfuscatedChip {
            get {
                return ResourceManager.GetString("SearchObfuscatedChip", resourceCulture);
            }
        }
        
        public static string SearchOnionOverVpnChip {
            get {
                return ResourceManager.GetString("SearchOnionOverVpnChip", resourceCulture);
            }
        }
        
        public static string SearchServerListHeading {
            get {
                return ResourceManager.GetString("SearchServerListHeading", resourceCulture);
            }
        }
        
        public static string SearchServerListSortAToZ {
            get {
                return ResourceManager.GetString("SearchServerListSortAToZ", resourceCulture);
            }
        }
        
        public static string SearchServerListSortPopularity {
            get {
                return ResourceManager.GetString("SearchServerListSortPopularity", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedIPSetupBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedIPSetupBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedIPUpsellBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedIPUpsellBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedIPUpsellBannerTitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedIPUpsellBannerTitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedServerSetupBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedServerSetupBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedServerSetupBannerTitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedServerSetupBannerTitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedServerUpsellBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedServerUpsellBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabDedicatedServerUpsellBannerTitle {
            get {
                return ResourceManager.GetString("SearchTabDedicatedServerUpsellBannerTitle", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetInfoBannerButton {
            get {
                return ResourceManager.GetString("SearchTabMeshnetInfoBannerButton", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetInfoBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabMeshnetInfoBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetInfoBannerTitle {
            get {
                return ResourceManager.GetString("SearchTabMeshnetInfoBannerTitle", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetLinkDevicesBannerButton {
            get {
                return ResourceManager.GetString("SearchTabMeshnetLinkDevicesBannerButton", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetLinkDevicesBannerSubtitle {
            get {
                return ResourceManager.GetString("SearchTabMeshnetLinkDevicesBannerSubtitle", resourceCulture);
            }
        }
        
        public static string SearchTabMeshnetLinkDevicesBannerTitle {
            get {
                return ResourceManager.GetString("SearchTabMeshnetLinkDevicesBannerTitle", resourceCulture);
            }
        }
        
        public static string SecuredText {
            get {
                return ResourceManager.GetString("SecuredText", resourceCulture);
            }
        }
        
        public static string SecureMyConnection {
            get {
                return ResourceManager.GetString("SecureMyConnection", resourceCulture);
            }
        }
        
        public static string SecurityIssuesBannerRecommendedActionsSubtitle {
            get {
                return ResourceManager.GetString("SecurityIssuesBannerRecommendedActionsSubtitle", resourceCulture);
            }
        }
        
        public static string SecurityIssuesBannerRecommendedActionSubtitle {
            get {
                return ResourceManager.GetString("SecurityIssuesBannerRecommendedActionSubtitle", resourceCulture);
            }
        }
        
        public static string SecurityIssuesBannerReviewButtonText {
            get {
                return ResourceManager.GetString("SecurityIssuesBannerReviewButtonText", resourceCulture);
            }
        }
        
        public static string SecurityIssuesBannerTitle {
            get {
                return ResourceManager.GetString("SecurityIssuesBannerTitle", resourceCulture);
            }
        }
        
        public static string SecuritySuite {
            get {
                return ResourceManager.GetString("SecuritySuite", resourceCulture);
            }
        }
        
        public static string SelectedApps {
            get {
                return ResourceManager.GetString("SelectedApps", resourceCulture);
            }
        }
        
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        public static string SendingFilesBadge {
            get {
                return ResourceManager.GetString("SendingFilesBadge", resourceCulture);
            }
        }
        
        public static string SendLink {
            get {
                return ResourceManager.GetString("SendLink", resourceCulture);
            }
        }
        
        public static string ServerGroup_Any {
            get {
                return ResourceManager.GetString("ServerGroup_Any", resourceCulture);
            }
        }
        
        public static string ServerGroup_DedicatedIp {
            get {
                return ResourceManager.GetString("ServerGroup_DedicatedIp", resourceCulture);
            }
        }
        
        public static string ServerGroup_DedicatedServer {
            get {
                return ResourceManager.GetString("ServerGroup_DedicatedServer", resourceCulture);
            }
        }
        
        public static string ServerGroup_Double {
            get {
                return ResourceManager.GetString("ServerGroup_Double", resourceCulture);
            }
        }
        
        public static string ServerGroup_Obfuscated {
            get {
                return ResourceManager.GetString("ServerGroup_Obfuscated", resourceCulture);
            }
        }
        
        public static string ServerGroup_Onion {
            get {
                return ResourceManager.GetString("ServerGroup_Onion", resourceCulture);
            }
        }
        
        public static string ServerGroup_P2P {
            get {
                return ResourceManager.GetString("ServerGroup_P2P", resourceCulture);
            }
        }
        
        public static string ServerGroup_Standard {
            get {
                return ResourceManager.GetString("ServerGroup_Standard", resourceCulture);
            }
        }
        
        public static string ServerListMeshnet {
            get {
                return ResourceManager.GetString("ServerListMeshnet", resourceCulture);
            }
        }
        
        public static string ServerMaintenance_AcceptReconnect {
            get {
                return ResourceManager.GetString("ServerMaintenance_AcceptReconnect", resourceCulture);
            }
        }
        
        public static string ServerMaintenance_DenyReconnect {
            get {
                return ResourceManager.GetString("ServerMaintenance_DenyReconnect", resourceCulture);
            }
        }
        
        public static string ServerMaintenance_Message {
            get {
                return ResourceManager.GetString("ServerMaintenance_Message", resourceCulture);
            }
        }
        
        public static string ServerMaintenance_Title {
            get {
                return ResourceManager.GetString("ServerMaintenance_Title", resourceCulture);
            }
        }
        
        public static string ServerNameOnionLabel {
            get {
                return ResourceManager.GetString("ServerNameOnionLabel", resourceCulture);
            }
        }
        
        public static string Servers {
            get {
                return ResourceManager.GetString("Servers", resourceCulture);
            }
        }
        
        public static string SessionExpiredLoginError {
            get {
                return ResourceManager.GetString("SessionExpiredLoginError", resourceCulture);
            }
        }
        
        public static string SessionExpiredLoginErrorHeader {
            get {
                return ResourceManager.GetString("SessionExpiredLoginErrorHeader", resourceCulture);
            }
        }
        
        public static string SessionLimitReachedLinkText {
            get {
                return ResourceManager.GetString("SessionLimitReachedLinkText", resourceCulture);
            }
        }
        
        public static string SetAutoConnectOnUnsecuredWiFiText {
            get {
                return ResourceManager.GetString("SetAutoConnectOnUnsecuredWiFiText", resourceCulture);
            }
        }
        
        public static string SetDnsServerAddressText {
            get {
                return ResourceManager.GetString("SetDnsServerAddressText", resourceCulture);
            }
        }
        
        public static string SettingsButtonText {
            get {
                return ResourceManager.GetString("SettingsButtonText", resourceCulture);
            }
        }
        
        public static string SettingsMenuAltText {
            get {
                return ResourceManager.GetString("SettingsMenuAltText", resourceCulture);
            }
        }
        
        public static string SettingsScanQrCode {
            get {
                return ResourceManager.GetString("SettingsScanQrCode", resourceCulture);
            }
        }
        
        public static string SettingsText {
            get {
                return ResourceManager.GetString("SettingsText", resourceCulture);
            }
        }
        
        public static string SettingsViewHeading {
            get {
                return ResourceManager.GetString("SettingsViewHeading", resourceCulture);
            }
        }
        
        public static string SetUpMfa {
            get {
                return ResourceManager.GetString("SetUpMfa", resourceCulture);
            }
        }
        
        public static string ShareTooltip {
            get {
                return ResourceManager.GetString("ShareTooltip", resourceCulture);
            }
        }
        
        public static string ShareVia {
            get {
                return ResourceManager.GetString("ShareVia", resourceCulture);
            }
        }
    }
}
