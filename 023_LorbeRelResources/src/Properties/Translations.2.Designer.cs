namespace LorbeRel.Resources.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Translations
    {
        public static string ConnectionTimedOutText => ResourceManager.GetString("ConnectionTimedOutText", resourceCulture);
        
        public static string ConnectionTimeout => ResourceManager.GetString("ConnectionTimeout", resourceCulture);
        
        public static string ConsentAcceptButtonText => ResourceManager.GetString("ConsentAcceptButtonText", resourceCulture);
        
        public static string ConsentAccordionCollapsedAltText => ResourceManager.GetString("ConsentAccordionCollapsedAltText", resourceCulture);
        
        public static string ConsentAccordionExpandedAltText => ResourceManager.GetString("ConsentAccordionExpandedAltText", resourceCulture);
        
        public static string ConsentAccordionGroupAltText => ResourceManager.GetString("ConsentAccordionGroupAltText", resourceCulture);
        
        public static string ConsentAdvertisingSubtitle => ResourceManager.GetString("ConsentAdvertisingSubtitle", resourceCulture);
        
        public static string ConsentAdvertisingThirdPartyTitle => ResourceManager.GetString("ConsentAdvertisingThirdPartyTitle", resourceCulture);
        
        public static string ConsentAdvertisingTitle => ResourceManager.GetString("ConsentAdvertisingTitle", resourceCulture);
        
        public static string ConsentAnalyticsSubtitle => ResourceManager.GetString("ConsentAnalyticsSubtitle", resourceCulture);
        
        public static string ConsentAnalyticsTitle => ResourceManager.GetString("ConsentAnalyticsTitle", resourceCulture);
        
        public static string ConsentBrazeThirdPartySubtitle => ResourceManager.GetString("ConsentBrazeThirdPartySubtitle", resourceCulture);
        
        public static string ConsentConfirmPreferencesButtonText => ResourceManager.GetString("ConsentConfirmPreferencesButtonText", resourceCulture);
        
        public static string ConsentCustomizeButtonText => ResourceManager.GetString("ConsentCustomizeButtonText", resourceCulture);
        
        public static string ConsentEssentialSubtitlePartOne => ResourceManager.GetString("ConsentEssentialSubtitlePartOne", resourceCulture);
        
        public static string ConsentEssentialSubtitlePartTwo => ResourceManager.GetString("ConsentEssentialSubtitlePartTwo", resourceCulture);
        
        public static string ConsentEssentialSubtitleTermsOfService => ResourceManager.GetString("ConsentEssentialSubtitleTermsOfService", resourceCulture);
        
        public static string ConsentEssentialTitle => ResourceManager.GetString("ConsentEssentialTitle", resourceCulture);
        
        public static string ConsentFirstParagraphText => ResourceManager.GetString("ConsentFirstParagraphText", resourceCulture);
        
        public static string ConsentLastParagraphText => ResourceManager.GetString("ConsentLastParagraphText", resourceCulture);
        
        public static string ConsentMozillaThirdPartySubtitle => ResourceManager.GetString("ConsentMozillaThirdPartySubtitle", resourceCulture);
        
        public static string ConsentPrivacyPolicyHyperlinkText => ResourceManager.GetString("ConsentPrivacyPolicyHyperlinkText", resourceCulture);
        
        public static string ConsentPrivacyPreferencesText => ResourceManager.GetString("ConsentPrivacyPreferencesText", resourceCulture);
        
        public static string ConsentRejectNonEssentialButtonText => ResourceManager.GetString("ConsentRejectNonEssentialButtonText", resourceCulture);
        
        public static string ConsentSecondParagraphText => ResourceManager.GetString("ConsentSecondParagraphText", resourceCulture);
        
        public static string ConsentTermsOfServiceLinkAltText => ResourceManager.GetString("ConsentTermsOfServiceLinkAltText", resourceCulture);
        
        public static string ConsentThirdParagraphText => ResourceManager.GetString("ConsentThirdParagraphText", resourceCulture);
        
        public static string ConsentThirdPartySubtitle => ResourceManager.GetString("ConsentThirdPartySubtitle", resourceCulture);
        
        public static string ConsentThirdPartyTitle => ResourceManager.GetString("ConsentThirdPartyTitle", resourceCulture);
        
        public static string ConsentWeValuePrivacyText => ResourceManager.GetString("ConsentWeValuePrivacyText", resourceCulture);
        
        public static string ContinueText => ResourceManager.GetString("ContinueText", resourceCulture);
        
        public static string ContinuousRetryReconnectToastNotificationBody => ResourceManager.GetString("ContinuousRetryReconnectToastNotificationBody", resourceCulture);
        
        public static string CopiedAppVersionTooltip => ResourceManager.GetString("CopiedAppVersionTooltip", resourceCulture);
        
        public static string CopiedIpAddressTooltip => ResourceManager.GetString("CopiedIpAddressTooltip", resourceCulture);
        
        public static string CopiedMagicDnsTooltip => ResourceManager.GetString("CopiedMagicDnsTooltip", resourceCulture);
        
        public static string Copy => ResourceManager.GetString("Copy", resourceCulture);
        
        public static string CopyAppVersionTooltip => ResourceManager.GetString("CopyAppVersionTooltip", resourceCulture);
        
        public static string CopyIpAddressTooltip => ResourceManager.GetString("CopyIpAddressTooltip", resourceCulture);
        
        public static string CopyLinkDialogAgree => ResourceManager.GetString("CopyLinkDialogAgree", resourceCulture);
        
        public static string CopyLinkDialogDescription => ResourceManager.GetString("CopyLinkDialogDescription", resourceCulture);
        
        public static string CopyMagicDnsTooltip => ResourceManager.GetString("CopyMagicDnsTooltip", resourceCulture);
        
        public static string CouldNotAuthenticate => ResourceManager.GetString("CouldNotAuthenticate", resourceCulture);
        
        public static string CouldNotDownloadConfigFile => ResourceManager.GetString("CouldNotDownloadConfigFile", resourceCulture);
        
        public static string CouldNotOpenUrlText => ResourceManager.GetString("CouldNotOpenUrlText", resourceCulture);
        
        public static string CouldNotReadTemplateFile => ResourceManager.GetString("CouldNotReadTemplateFile", resourceCulture);
        
        public static string CouldNotWriteTemplateFile => ResourceManager.GetString("CouldNotWriteTemplateFile", resourceCulture);
        
        public static string CouldntConnectOpenVPN => ResourceManager.GetString("CouldntConnectOpenVPN", resourceCulture);
        
        public static string Countries => ResourceManager.GetString("Countries", resourceCulture);
        
        public static string CoveronFinishSetup => ResourceManager.GetString("CoveronFinishSetup", resourceCulture);
        
        public static string CoveronManageIdentityText => ResourceManager.GetString("CoveronManageIdentityText", resourceCulture);
        
        public static string CoveronOpenService => ResourceManager.GetString("CoveronOpenService", resourceCulture);
        
        public static string CoveronTitle => ResourceManager.GetString("CoveronTitle", resourceCulture);
        
        public static string CreditCardExpired_ServiceExpiresSoonButtonText => ResourceManager.GetString("CreditCardExpired_ServiceExpiresSoonButtonText", resourceCulture);
        
        public static string CreditCardExpired_ServiceExpiresSoonSubtitle => ResourceManager.GetString("CreditCardExpired_ServiceExpiresSoonSubtitle", resourceCulture);
        
        public static string CreditCardExpired_ServiceExpiresSoonTitle => ResourceManager.GetString("CreditCardExpired_ServiceExpiresSoonTitle", resourceCulture);
        
        public static string CreditCardExpired_WarningButtonText => ResourceManager.GetString("CreditCardExpired_WarningButtonText", resourceCulture);
        
        public static string CreditCardExpired_WarningSubtitle => ResourceManager.GetString("CreditCardExpired_WarningSubtitle", resourceCulture);
        
        public static string CreditCardExpired_WarningTitle => ResourceManager.GetString("CreditCardExpired_WarningTitle", resourceCulture);
        
        public static string CrossSellDownloadAndroidText => ResourceManager.GetString("CrossSellDownloadAndroidText", resourceCulture);
        
        public static string CrossSellDownloadIosText => ResourceManager.GetString("CrossSellDownloadIosText", resourceCulture);
        
        public static string CrossSellEmailDescriptionText => ResourceManager.GetString("CrossSellEmailDescriptionText", resourceCulture);
        
        public static string CrossSellHeaderText => ResourceManager.GetString("CrossSellHeaderText", resourceCulture);
        
        public static string CustomDnsAttentionSubtitle => ResourceManager.GetString("CustomDnsAttentionSubtitle", resourceCulture);
        
        public static string CustomDnsSavedToolTip => ResourceManager.GetString("CustomDnsSavedToolTip", resourceCulture);
        
        public static string CustomDnsText => ResourceManager.GetString("CustomDnsText", resourceCulture);
        
        public static string DarkWebMonitorAddAssets => ResourceManager.GetString("DarkWebMonitorAddAssets", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementCreditCardsTitle => ResourceManager.GetString("DarkWebMonitorAssetManagementCreditCardsTitle", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementEmailsTitle => ResourceManager.GetString("DarkWebMonitorAssetManagementEmailsTitle", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementNationalIdsTitle => ResourceManager.GetString("DarkWebMonitorAssetManagementNationalIdsTitle", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementPendingAssetStatusText => ResourceManager.GetString("DarkWebMonitorAssetManagementPendingAssetStatusText", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementPhonesTitle => ResourceManager.GetString("DarkWebMonitorAssetManagementPhonesTitle", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementSubtitle => ResourceManager.GetString("DarkWebMonitorAssetManagementSubtitle", resourceCulture);
        
        public static string DarkWebMonitorAssetManagementVerifiedAssetStatusText => ResourceManager.GetString("DarkWebMonitorAssetManagementVerifiedAssetStatusText", resourceCulture);
        
        public static string DarkWebMonitorBasicGuidesToSafetyCaption => ResourceManager.GetString("DarkWebMonitorBasicGuidesToSafetyCaption", resourceCulture);
        
        public static string DarkWebMonitorCardLeaksFound => ResourceManager.GetString("DarkWebMonitorCardLeaksFound", resourceCulture);
        
        public static string DarkWebMonitorCardNoLeaks => ResourceManager.GetString("DarkWebMonitorCardNoLeaks", resourceCulture);
        
        public static string DarkWebMonitorCardTurnOn => ResourceManager.GetString("DarkWebMonitorCardTurnOn", resourceCulture);
        
        public static string DarkWebMonitorGuidesToSafetyHeading => ResourceManager.GetString("DarkWebMonitorGuidesToSafetyHeading", resourceCulture);
        
        public static string DarkWebMonitorHowItWorks => ResourceManager.GetString("DarkWebMonitorHowItWorks", resourceCulture);
        
        public static string DarkWebMonitorIsYourDataExposed => ResourceManager.GetString("DarkWebMonitorIsYourDataExposed", resourceCulture);
        
        public static string DarkWebMonitorNeedsUpdateHeader => ResourceManager.GetString("DarkWebMonitorNeedsUpdateHeader", resourceCulture);
        
        public static string DarkWebMonitorNeedsUpdateSubtitle => ResourceManager.GetString("DarkWebMonitorNeedsUpdateSubtitle", resourceCulture);
        
        public static string DarkWebMonitorNotifiesInstantlyCaption => ResourceManager.GetString("DarkWebMonitorNotifiesInstantlyCaption", resourceCulture);
        
        public static string DarkWebMonitorNotifiesInstantlyHeading => ResourceManager.GetString("DarkWebMonitorNotifiesInstantlyHeading", resourceCulture);
        
        public static string DarkWebMonitorProAssetManagementButtonText => ResourceManager.GetString("DarkWebMonitorProAssetManagementButtonText", resourceCulture);
        
        public static string DarkWebMonitorProAssetManagementSubtitle => ResourceManager.GetString("DarkWebMonitorProAssetManagementSubtitle", resourceCulture);
        
        public static string DarkWebMonitorProGuidesToSafetyCaption => ResourceManager.GetString("DarkWebMonitorProGuidesToSafetyCaption", resourceCulture);
        
        public static string DarkWebMonitorProIsOff => ResourceManager.GetString("DarkWebMonitorProIsOff", resourceCulture);
        
        public static string DarkWebMonitorProNotifiesInstantlyCaption => ResourceManager.GetString("DarkWebMonitorProNotifiesInstantlyCaption", resourceCulture);
        
        public static string DarkWebMonitorProScansTheInternetCaption => ResourceManager.GetString("DarkWebMonitorProScansTheInternetCaption", resourceCulture);
        
        public static string DarkWebMonitorProSubtitle => ResourceManager.GetString("DarkWebMonitorProSubtitle", resourceCulture);
        
        public static string DarkWebMonitorProTitle => ResourceManager.GetString("DarkWebMonitorProTitle", resourceCulture);
        
        public static string DarkWebMonitorScansTheInternetCaption => ResourceManager.GetString("DarkWebMonitorScansTheInternetCaption", resourceCulture);
        
        public static string DarkWebMonitorScansTheInternetHeading => ResourceManager.GetString("DarkWebMonitorScansTheInternetHeading", resourceCulture);
        
        public static string DarkWebMonitorSubtitle => ResourceManager.GetString("DarkWebMonitorSubtitle", resourceCulture);
        
        public static string DarkWebMonitorTitle => ResourceManager.GetString("DarkWebMonitorTitle", resourceCulture);
        
        public static string Dashboard_PauseFor15Min => ResourceManager.GetString("Dashboard_PauseFor15Min", resourceCulture);
        
        public static string Dashboard_PauseFor30Min => ResourceManager.GetString("Dashboard_PauseFor30Min", resourceCulture);
        
        public static string Dashboard_PauseFor5Min => ResourceManager.GetString("Dashboard_PauseFor5Min", resourceCulture);
        
        public static string Dashboard_Statistics_Header_Title => ResourceManager.GetString("Dashboard_Statistics_Header_Title", resourceCulture);
        
        public static string Dashboard_Statistics_Header_Title_Tooltip => ResourceManager.GetString("Dashboard_Statistics_Header_Title_Tooltip", resourceCulture);
        
        public static string DashboardConnectedTimerLongText => ResourceManager.GetString("DashboardConnectedTimerLongText", resourceCulture);
        
        public static string DashboardConnectedTimerSecondsText => ResourceManager.GetString("DashboardConnectedTimerSecondsText", resourceCulture);
        
        public static string DashboardConnectedTimerShortText => ResourceManager.GetString("DashboardConnectedTimerShortText", resourceCulture);
        
        public static string DashboardConnectingSubtitleLeap => ResourceManager.GetString("DashboardConnectingSubtitleLeap", resourceCulture);
        
        public static string DashboardDarkWebMonitorDisabledButtonText => ResourceManager.GetString("DashboardDarkWebMonitorDisabledButtonText", resourceCulture);
        
        public static string DashboardDarkWebMonitorDisabledSubtitle => ResourceManager.GetString("DashboardDarkWebMonitorDisabledSubtitle", resourceCulture);
        
        public static string DashboardDarkWebMonitorEnabledButtonText => ResourceManager.GetString("DashboardDarkWebMonitorEnabledButtonText", resourceCulture);
        
        public static string DashboardDarkWebMonitorEnabledSubtitle => ResourceManager.GetString("DashboardDarkWebMonitorEnabledSubtitle", resourceCulture);
        
        public static string DashboardDarkWebMonitorLeaksFoundAnnotation => ResourceManager.GetString("DashboardDarkWebMonitorLeaksFoundAnnotation", resourceCulture);
        
        public static string DashboardDarkWebMonitorLeaksFoundButtonText => ResourceManager.GetString("DashboardDarkWebMonitorLeaksFoundButtonText", resourceCulture);
        
        public static string DashboardDarkWebMonitorLeaksFoundSubtitle => ResourceManager.GetString("DashboardDarkWebMonitorLeaksFoundSubtitle", resourceCulture);
        
        public static string DashboardDedicatedIPUpsellBannerSubtitle => ResourceManager.GetString("DashboardDedicatedIPUpsellBannerSubtitle", resourceCulture);
        
        public static string DashboardDedicatedIPUpsellBannerTitle => ResourceManager.GetString("DashboardDedicatedIPUpsellBannerTitle", resourceCulture);
        
        public static string DashboardFastestServer => ResourceManager.GetString("DashboardFastestServer", resourceCulture);
        
        public static string DashboardMeshnetSubtitle => ResourceManager.GetString("DashboardMeshnetSubtitle", resourceCulture);
        
        public static string DashboardNotSecured => ResourceManager.GetString("DashboardNotSecured", resourceCulture);
        
        public static string DashboardPauseConnection => ResourceManager.GetString("DashboardPauseConnection", resourceCulture);
        
        public static string DashboardRecentsCardDedicatedIp => ResourceManager.GetString("DashboardRecentsCardDedicatedIp", resourceCulture);
        
        public static string DashboardRecentsCardDoubleVPN => ResourceManager.GetString("DashboardRecentsCardDoubleVPN", resourceCulture);
        
        public static string DashboardRecentsCardFastestServer => ResourceManager.GetString("DashboardRecentsCardFastestServer", resourceCulture);
        
        public static string DashboardRecentsCardObfuscated => ResourceManager.GetString("DashboardRecentsCardObfuscated", resourceCulture);
        
        public static string DashboardRecentsCardOnion => ResourceManager.GetString("DashboardRecentsCardOnion", resourceCulture);
        
        public static string DashboardRecentsCardP2P => ResourceManager.GetString("DashboardRecentsCardP2P", resourceCulture);
        
        public static string DashboardRecentsHeaderLink => ResourceManager.GetString("DashboardRecentsHeaderLink", resourceCulture);
        
        public static string DashboardRecentsHeaderTitle => ResourceManager.GetString("DashboardRecentsHeaderTitle", resourceCulture);
        
        public static string DashboardSecureMyConnection => ResourceManager.GetString("DashboardSecureMyConnection", resourceCulture);
        
        public static string DashboardThreatProtectionManage => ResourceManager.GetString("DashboardThreatProtectionManage", resourceCulture);
        
        public static string DashboardThreatProtectionManageButtonAltText => ResourceManager.GetString("DashboardThreatProtectionManageButtonAltText", resourceCulture);
        
        public static string DashboardVpnConnectionResumes => ResourceManager.GetString("DashboardVpnConnectionResumes", resourceCulture);
        
        public static string Decline => ResourceManager.GetString("Decline", resourceCulture);
        
        public static string DeclineAll => ResourceManager.GetString("DeclineAll", resourceCulture);
        
        public static string DedicatedIpCardServerAssignedText => ResourceManager.GetString("DedicatedIpCardServerAssignedText", resourceCulture);
        
        public static string DedicatedIpCardServerNotAssignedText => ResourceManager.GetString("DedicatedIpCardServerNotAssignedText", resourceCulture);
        
        public static string DedicatedIpCardTitle => ResourceManager.GetString("DedicatedIpCardTitle", resourceCulture);
        
        public static string DedicatedIpExpiredModalBody => ResourceManager.GetString("DedicatedIpExpiredModalBody", resourceCulture);
        
        public static string DedicatedIpExpiredModalGetDedicatedIpButton => ResourceManager.GetString("DedicatedIpExpiredModalGetDedicatedIpButton", resourceCulture);
        
        public static string DedicatedIpExpiredModalGotItButton => ResourceManager.GetString("DedicatedIpExpiredModalGotItButton", resourceCulture);
        
        public static string DedicatedIpExpiredModalReconnectedBody => ResourceManager.GetString("DedicatedIpExpiredModalReconnectedBody", resourceCulture);
        
        public static string DedicatedIpExpiredModalTitle => ResourceManager.GetString("DedicatedIpExpiredModalTitle", resourceCulture);
        
        public static string DedicatedIpServerCardAltText => ResourceManager.GetString("DedicatedIpServerCardAltText", resourceCulture);
        
        public static string DedicatedIPSetupBannerButton => ResourceManager.GetString("DedicatedIPSetupBannerButton", resourceCulture);
        
        public static string DedicatedIpSetUpBannerHeading => ResourceManager.GetString("DedicatedIpSetUpBannerHeading", resourceCulture);
        
        public static string DedicatedIpSetUpBannerSubHeading => ResourceManager.GetString("DedicatedIpSetUpBannerSubHeading", resourceCulture);
        
        public static string DedicatedIPSetupBannerTitle => ResourceManager.GetString("DedicatedIPSetupBannerTitle", resourceCulture);
        
        public static string DedicatedIPTitle => ResourceManager.GetString("DedicatedIPTitle", resourceCulture);
        
        public static string DedicatedIPUpsellBannerButton => ResourceManager.GetString("DedicatedIPUpsellBannerButton", resourceCulture);
        
        public static string DedicatedIpUpsellInAppNotificationBody => ResourceManager.GetString("DedicatedIpUpsellInAppNotificationBody", resourceCulture);
        
        public static string DedicatedIpUpsellInAppNotificationButton => ResourceManager.GetString("DedicatedIpUpsellInAppNotificationButton", resourceCulture);
        
        public static string DedicatedIpUpsellInAppNotificationTitle => ResourceManager.GetString("DedicatedIpUpsellInAppNotificationTitle", resourceCulture);
        
        public static string DedicatedIpUpsellSettingsBannerButton => ResourceManager.GetString("DedicatedIpUpsellSettingsBannerButton", resourceCulture);
        
        public static string DedicatedIpUpsellSettingsBannerSubtitle => ResourceManager.GetString("DedicatedIpUpsellSettingsBannerSubtitle", resourceCulture);
        
        public static string DedicatedIpUpsellSettingsBannerTitle => ResourceManager.GetString("DedicatedIpUpsellSettingsBannerTitle", resourceCulture);
        
        public static string DedicatedServerCardAltText => ResourceManager.GetString("DedicatedServerCardAltText", resourceCulture);
        
        public static string DedicatedServerCardServerAssignedText => ResourceManager.GetString("DedicatedServerCardServerAssignedText", resourceCulture);
        
        public static string DedicatedServerCardServerNotAssignedText => ResourceManager.GetString("DedicatedServerCardServerNotAssignedText", resourceCulture);
        
        public static string DedicatedServerCardTitle => ResourceManager.GetString("DedicatedServerCardTitle", resourceCulture);
        
        public static string DedicatedServerExpiredModalBody => ResourceManager.GetString("DedicatedServerExpiredModalBody", resourceCulture);
        
        public static string DedicatedServerExpiredModalGetDedicatedServerButton => ResourceManager.GetString("DedicatedServerExpiredModalGetDedicatedServerButton", resourceCulture);
        
        public static string DedicatedServerExpiredModalGotItButton => ResourceManager.GetString("DedicatedServerExpiredModalGotItButton", resourceCulture);
        
        public static string DedicatedServerExpiredModalReconnectedBody => ResourceManager.GetString("DedicatedServerExpiredModalReconnectedBody", resourceCulture);
        
        public static string DedicatedServerExpiredModalTitle => ResourceManager.GetString("DedicatedServerExpiredModalTitle", resourceCulture);
        
        public static string DedicatedServerSetupBannerButton => ResourceManager.GetString("DedicatedServerSetupBannerButton", resourceCulture);
        
        public static string DedicatedServerSetUpBannerHeading => ResourceManager.GetString("DedicatedServerSetUpBannerHeading", resourceCulture);
        
        public static string DedicatedServerSetUpBannerSubHeading => ResourceManager.GetString("DedicatedServerSetUpBannerSubHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsActivatingHeading => ResourceManager.GetString("DedicatedServersNotificationsActivatingHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsActivatingSubHeading => ResourceManager.GetString("DedicatedServersNotificationsActivatingSubHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsCouldNotConnectHeading => ResourceManager.GetString("DedicatedServersNotificationsCouldNotConnectHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsCouldNotConnectSubHeading => ResourceManager.GetString("DedicatedServersNotificationsCouldNotConnectSubHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsGetHelp => ResourceManager.GetString("DedicatedServersNotificationsGetHelp", resourceCulture);
        
        public static string DedicatedServersNotificationsTooManyConnectionsHeading => ResourceManager.GetString("DedicatedServersNotificationsTooManyConnectionsHeading", resourceCulture);
        
        public static string DedicatedServersNotificationsTooManyConnectionsSubHeading => ResourceManager.GetString("DedicatedServersNotificationsTooManyConnectionsSubHeading", resourceCulture);
        
        public static string DedicatedServerTitle => ResourceManager.GetString("DedicatedServerTitle", resourceCulture);
        
        public static string DedicatedServerUpsellBannerButton => ResourceManager.GetString("DedicatedServerUpsellBannerButton", resourceCulture);
        
        public static string DeleteDevice => ResourceManager.GetString("DeleteDevice", resourceCulture);
        
        public static string DeleteProtectionHistory => ResourceManager.GetString("DeleteProtectionHistory", resourceCulture);
        
        public static string DeleteProtectionHistoryCancelButton => ResourceManager.GetString("DeleteProtectionHistoryCancelButton", resourceCulture);
        
        public static string DeleteProtectionHistoryDeleteButton => ResourceManager.GetString("DeleteProtectionHistoryDeleteButton", resourceCulture);
        
        public static string DeleteProtectionHistoryHeader => ResourceManager.GetString("DeleteProtectionHistoryHeader", resourceCulture);
        
        public static string DeleteProtectionHistorySubHeader => ResourceManager.GetString("DeleteProtectionHistorySubHeader", resourceCulture);
        
        public static string DeprecatedAppUpdatingText => ResourceManager.GetString("DeprecatedAppUpdatingText", resourceCulture);
        
        public static string DeprecatedFeatureDownloadingUpdateText => ResourceManager.GetString("DeprecatedFeatureDownloadingUpdateText", resourceCulture);
        
        public static string DeprecatedFeatureInstallingUpdateText => ResourceManager.GetString("DeprecatedFeatureInstallingUpdateText", resourceCulture);
        
        public static string DeprecatedFeatureLookingForUpdateText => ResourceManager.GetString("DeprecatedFeatureLookingForUpdateText", resourceCulture);
        
        public static string DeprecatedFeatureUpdateErrorText => ResourceManager.GetString("DeprecatedFeatureUpdateErrorText", resourceCulture);
        
        public static string DescriptionChooseLocationLeapOnboarding => ResourceManager.GetString("DescriptionChooseLocationLeapOnboarding", resourceCulture);
        
        public static string DetectedDoubleExtension => ResourceManager.GetString("DetectedDoubleExtension", resourceCulture);
    }
}
