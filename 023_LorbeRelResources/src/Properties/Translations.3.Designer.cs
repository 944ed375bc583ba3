namespace LorbeRel.Resources.Properties {
    public partial class Translations {
        
        public static string DetectedDoubleExtensionContent {
            get {
                return ResourceManager.GetString("DetectedDoubleExtensionContent", resourceCulture);
            }
        }
        
        public static string DetectedHarmfulFileNotificationContent {
            get {
                return ResourceManager.GetString("DetectedHarmfulFileNotificationContent", resourceCulture);
            }
        }
        
        public static string DetectedHarmfulFileNotificationTitle {
            get {
                return ResourceManager.GetString("DetectedHarmfulFileNotificationTitle", resourceCulture);
            }
        }

        public static string DiagnosticsSubtitle {
            get {
                return ResourceManager.GetString("DiagnosticsSubtitle", resourceCulture);
            }
        }
        
        public static string DiagnosticsText {
            get {
                return ResourceManager.GetString("DiagnosticsText", resourceCulture);
            }
        }

        public static string DialogConfirmButtonConnect {
            get {
                return ResourceManager.GetString("DialogConfirmButtonConnect", resourceCulture);
            }
        }

        public static string DisableKillSwitchLoginExplanationText {
            get {
                return ResourceManager.GetString("DisableKillSwitchLoginExplanationText", resourceCulture);
            }
        }
        
        public static string DisableKillSwitchLoginViewCheckboxText {
            get {
                return ResourceManager.GetString("DisableKillSwitchLoginViewCheckboxText", resourceCulture);
            }
        }
        
        public static string DisableMeshnet {
            get {
                return ResourceManager.GetString("DisableMeshnet", resourceCulture);
            }
        }
        
        public static string DisableMeshnetDialiogNoButtonText {
            get {
                return ResourceManager.GetString("DisableMeshnetDialiogNoButtonText", resourceCulture);
            }
        }
        
        public static string DisableMeshnetDialiogSubtitle {
            get {
                return ResourceManager.GetString("DisableMeshnetDialiogSubtitle", resourceCulture);
            }
        }
        
        public static string DisableMeshnetDialiogTitle {
            get {
                return ResourceManager.GetString("DisableMeshnetDialiogTitle", resourceCulture);
            }
        }
        
        public static string DisableMeshnetDialiogYesButtonText {
            get {
                return ResourceManager.GetString("DisableMeshnetDialiogYesButtonText", resourceCulture);
            }
        }
        
        public static string DisableMeshnetSubtitle {
            get {
                return ResourceManager.GetString("DisableMeshnetSubtitle", resourceCulture);
            }
        }
        
        public static string DisableText {
            get {
                return ResourceManager.GetString("DisableText", resourceCulture);
            }
        }
        
        public static string DisconnectedFromServerText {
            get {
                return ResourceManager.GetString("DisconnectedFromServerText", resourceCulture);
            }
        }
        
        public static string DisconnectText {
            get {
                return ResourceManager.GetString("DisconnectText", resourceCulture);
            }
        }
        
        public static string DnsCancelText {
            get {
                return ResourceManager.GetString("DnsCancelText", resourceCulture);
            }
        }
        
        public static string DNSFilteringTitleText {
            get {
                return ResourceManager.GetString("DNSFilteringTitleText", resourceCulture);
            }
        }
        
        public static string DnsReconectDialogDescription {
            get {
                return ResourceManager.GetString("DnsReconectDialogDescription", resourceCulture);
            }
        }
        
        public static string DnsReconectDialogHeader {
            get {
                return ResourceManager.GetString("DnsReconectDialogHeader", resourceCulture);
            }
        }
        
        public static string DoneText {
            get {
                return ResourceManager.GetString("DoneText", resourceCulture);
            }
        }
        
        public static string DontTrustButton {
            get {
                return ResourceManager.GetString("DontTrustButton", resourceCulture);
            }
        }
        
        public static string Dot {
            get {
                return ResourceManager.GetString("Dot", resourceCulture);
            }
        }
        
        public static string DoubleHyphensOneAfterAnother {
            get {
                return ResourceManager.GetString("DoubleHyphensOneAfterAnother", resourceCulture);
            }
        }
        
        public static string DoubleVpn {
            get {
                return ResourceManager.GetString("DoubleVpn", resourceCulture);
            }
        }
        
        public static string DoubleVpnDescription {
            get {
                return ResourceManager.GetString("DoubleVpnDescription", resourceCulture);
            }
        }
        
        public static string DownloadLocation {
            get {
                return ResourceManager.GetString("DownloadLocation", resourceCulture);
            }
        }
        
        public static string DownloadsLocationBannerSubtitlePrefix {
            get {
                return ResourceManager.GetString("DownloadsLocationBannerSubtitlePrefix", resourceCulture);
            }
        }
        
        public static string DownloadsLocationBannerSubtitleSufix {
            get {
                return ResourceManager.GetString("DownloadsLocationBannerSubtitleSufix", resourceCulture);
            }
        }
        
        public static string DownloadsLocationForMeshnet {
            get {
                return ResourceManager.GetString("DownloadsLocationForMeshnet", resourceCulture);
            }
        }
        
        public static string EducationalMessageABody {
            get {
                return ResourceManager.GetString("EducationalMessageABody", resourceCulture);
            }
        }
        
        public static string EducationalMessageABulletPoint1 {
            get {
                return ResourceManager.GetString("EducationalMessageABulletPoint1", resourceCulture);
            }
        }
        
        public static string EducationalMessageABulletPoint2 {
            get {
                return ResourceManager.GetString("EducationalMessageABulletPoint2", resourceCulture);
            }
        }
        
        public static string EducationalMessageABulletPoint3 {
            get {
                return ResourceManager.GetString("EducationalMessageABulletPoint3", resourceCulture);
            }
        }
        
        public static string EducationalMessageATitle {
            get {
                return ResourceManager.GetString("EducationalMessageATitle", resourceCulture);
            }
        }
        
        public static string EducationalMessageBBody {
            get {
                return ResourceManager.GetString("EducationalMessageBBody", resourceCulture);
            }
        }
        
        public static string EducationalMessageBBulletPoint1 {
            get {
                return ResourceManager.GetString("EducationalMessageBBulletPoint1", resourceCulture);
            }
        }
        
        public static string EducationalMessageBBulletPoint2 {
            get {
                return ResourceManager.GetString("EducationalMessageBBulletPoint2", resourceCulture);
            }
        }
        
        public static string EducationalMessageBBulletPoint3 {
            get {
                return ResourceManager.GetString("EducationalMessageBBulletPoint3", resourceCulture);
            }
        }
        
        public static string EducationalMessageBTitle {
            get {
                return ResourceManager.GetString("EducationalMessageBTitle", resourceCulture);
            }
        }
        
        public static string EducationalMessageStayConnectedButtonText {
            get {
                return ResourceManager.GetString("EducationalMessageStayConnectedButtonText", resourceCulture);
            }
        }
        
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        public static string EnableAutoConnectText {
            get {
                return ResourceManager.GetString("EnableAutoConnectText", resourceCulture);
            }
        }
        
        public static string EnsSessionLimitReachedHeading {
            get {
                return ResourceManager.GetString("EnsSessionLimitReachedHeading", resourceCulture);
            }
        }
        
        public static string EnsSessionLimitReachedSubHeading {
            get {
                return ResourceManager.GetString("EnsSessionLimitReachedSubHeading", resourceCulture);
            }
        }
        
        public static string EnterEmailAddress {
            get {
                return ResourceManager.GetString("EnterEmailAddress", resourceCulture);
            }
        }
        
        public static string ErrorCode {
            get {
                return ResourceManager.GetString("ErrorCode", resourceCulture);
            }
        }
        
        public static string ExpiredSubscriptionNotificationHeader {
            get {
                return ResourceManager.GetString("ExpiredSubscriptionNotificationHeader", resourceCulture);
            }
        }
        
        public static string ExpiredSubscriptionSettingsActivateButtonText {
            get {
                return ResourceManager.GetString("ExpiredSubscriptionSettingsActivateButtonText", resourceCulture);
            }
        }
        
        public static string ExpiredSubscriptionSettingsLabelText {
            get {
                return ResourceManager.GetString("ExpiredSubscriptionSettingsLabelText", resourceCulture);
            }
        }
        
        public static string ExtendYourSecurity {
            get {
                return ResourceManager.GetString("ExtendYourSecurity", resourceCulture);
            }
        }
        
        public static string FailedToApplyXlstTransform {
            get {
                return ResourceManager.GetString("FailedToApplyXlstTransform", resourceCulture);
            }
        }
        
        public static string FailedToCommunicateWithCDN {
            get {
                return ResourceManager.GetString("FailedToCommunicateWithCDN", resourceCulture);
            }
        }
        
        public static string FailedToGetCybersecHostsFromProgramFiles {
            get {
                return ResourceManager.GetString("FailedToGetCybersecHostsFromProgramFiles", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaServerConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaServerConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToGetValsaLiaUserConfiguration {
            get {
                return ResourceManager.GetString("FailedToGetValsaLiaUserConfiguration", resourceCulture);
            }
        }
        
        public static string FailedToLoginText {
            get {
                return ResourceManager.GetString("FailedToLoginText", resourceCulture);
            }
        }
        
        public static string FamilyAlertBlockedSiteOpenedBody {
            get {
                return ResourceManager.GetString("FamilyAlertBlockedSiteOpenedBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertBlockedSiteOpenedTitle {
            get {
                return ResourceManager.GetString("FamilyAlertBlockedSiteOpenedTitle", resourceCulture);
            }
        }

        public static string FamilyAlertCallProtectionOffBody {
            get {
                return ResourceManager.GetString("FamilyAlertCallProtectionOffBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertCallProtectionOffTitle {
            get {
                return ResourceManager.GetString("FamilyAlertCallProtectionOffTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertDarkWebMonitorOffBody {
            get {
                return ResourceManager.GetString("FamilyAlertDarkWebMonitorOffBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertDarkWebMonitorOffTitle {
            get {
                return ResourceManager.GetString("FamilyAlertDarkWebMonitorOffTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertDataLeakBody {
            get {
                return ResourceManager.GetString("FamilyAlertDataLeakBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertDataLeakTitle {
            get {
                return ResourceManager.GetString("FamilyAlertDataLeakTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertDoubleChargeBody {
            get {
                return ResourceManager.GetString("FamilyAlertDoubleChargeBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertDoubleChargeTitle {
            get {
                return ResourceManager.GetString("FamilyAlertDoubleChargeTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertMalwareKeptBody {
            get {
                return ResourceManager.GetString("FamilyAlertMalwareKeptBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertMalwareKeptTitle {
            get {
                return ResourceManager.GetString("FamilyAlertMalwareKeptTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertManageGroupButtonText {
            get {
                return ResourceManager.GetString("FamilyAlertManageGroupButtonText", resourceCulture);
            }
        }
        
        public static string FamilyAlertMemberJoinedBody {
            get {
                return ResourceManager.GetString("FamilyAlertMemberJoinedBody", resourceCulture);
            }
        }

        public static string FamilyAlertMemberJoinedTitle {
            get {
                return ResourceManager.GetString("FamilyAlertMemberJoinedTitle", resourceCulture);
            }
        }

        public static string FamilyAlertMemberLeftBody {
            get {
                return ResourceManager.GetString("FamilyAlertMemberLeftBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertMemberLeftTitle {
            get {
                return ResourceManager.GetString("FamilyAlertMemberLeftTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertMessageProtectionOffBody {
            get {
                return ResourceManager.GetString("FamilyAlertMessageProtectionOffBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertMessageProtectionOffTitle {
            get {
                return ResourceManager.GetString("FamilyAlertMessageProtectionOffTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertMonitoringChangedBody {
            get {
                return ResourceManager.GetString("FamilyAlertMonitoringChangedBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertMonitoringChangedTitle {
            get {
                return ResourceManager.GetString("FamilyAlertMonitoringChangedTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertRealTimeProtectionOffBody {
            get {
                return ResourceManager.GetString("FamilyAlertRealTimeProtectionOffBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertRealTimeProtectionOffTitle {
            get {
                return ResourceManager.GetString("FamilyAlertRealTimeProtectionOffTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamCallBody {
            get {
                return ResourceManager.GetString("FamilyAlertScamCallBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamCallTitle {
            get {
                return ResourceManager.GetString("FamilyAlertScamCallTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamMessageBody {
            get {
                return ResourceManager.GetString("FamilyAlertScamMessageBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamMessageTitle {
            get {
                return ResourceManager.GetString("FamilyAlertScamMessageTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamSiteBody {
            get {
                return ResourceManager.GetString("FamilyAlertScamSiteBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertScamSiteTitle {
            get {
                return ResourceManager.GetString("FamilyAlertScamSiteTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertSessionHijackedBody {
            get {
                return ResourceManager.GetString("FamilyAlertSessionHijackedBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertSessionHijackedTitle {
            get {
                return ResourceManager.GetString("FamilyAlertSessionHijackedTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertSiteMarkedSafeBody {
            get {
                return ResourceManager.GetString("FamilyAlertSiteMarkedSafeBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertSiteMarkedSafeTitle {
            get {
                return ResourceManager.GetString("FamilyAlertSiteMarkedSafeTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertSuspiciousPaymentBody {
            get {
                return ResourceManager.GetString("FamilyAlertSuspiciousPaymentBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertSuspiciousPaymentTitle {
            get {
                return ResourceManager.GetString("FamilyAlertSuspiciousPaymentTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertThreatProtectionProOffBody {
            get {
                return ResourceManager.GetString("FamilyAlertThreatProtectionProOffBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertThreatProtectionProOffTitle {
            get {
                return ResourceManager.GetString("FamilyAlertThreatProtectionProOffTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertTransactionBurstBody {
            get {
                return ResourceManager.GetString("FamilyAlertTransactionBurstBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertTransactionBurstTitle {
            get {
                return ResourceManager.GetString("FamilyAlertTransactionBurstTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertUnusualChargeBody {
            get {
                return ResourceManager.GetString("FamilyAlertUnusualChargeBody", resourceCulture);
            }
        }
        
        public static string FamilyAlertUnusualChargeTitle {
            get {
                return ResourceManager.GetString("FamilyAlertUnusualChargeTitle", resourceCulture);
            }
        }
        
        public static string FamilyAlertViewDetailsButtonText {
            get {
                return ResourceManager.GetString("FamilyAlertViewDetailsButtonText", resourceCulture);
            }
        }
        
        public static string FamilyAlertViewMemberButtonText {
            get {
                return ResourceManager.GetString("FamilyAlertViewMemberButtonText", resourceCulture);
            }
        }
        
        public static string FamilySettingsInviteMemberTitle {
            get {
                return ResourceManager.GetString("FamilySettingsInviteMemberTitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsInviteOneSeatSubtitle {
            get {
                return ResourceManager.GetString("FamilySettingsInviteOneSeatSubtitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsInviteSeatsSubtitle {
            get {
                return ResourceManager.GetString("FamilySettingsInviteSeatsSubtitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsMemberCurrentUserName {
            get {
                return ResourceManager.GetString("FamilySettingsMemberCurrentUserName", resourceCulture);
            }
        }
        
        public static string FamilySettingsMembersSectionTitle {
            get {
                return ResourceManager.GetString("FamilySettingsMembersSectionTitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsMemberViewFooterText {
            get {
                return ResourceManager.GetString("FamilySettingsMemberViewFooterText", resourceCulture);
            }
        }
        
        public static string FamilySettingsMenuTitle {
            get {
                return ResourceManager.GetString("FamilySettingsMenuTitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsOwnerBadgeText {
            get {
                return ResourceManager.GetString("FamilySettingsOwnerBadgeText", resourceCulture);
            }
        }

        public static string FamilySettingsPlanActiveUntilSubtitle {
            get {
                return ResourceManager.GetString("FamilySettingsPlanActiveUntilSubtitle", resourceCulture);
            }
        }

        public static string FamilySettingsPlanDetailsSubtitle {
            get {
                return ResourceManager.GetString("FamilySettingsPlanDetailsSubtitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsSupervisedBadgeText {
            get {
                return ResourceManager.GetString("FamilySettingsSupervisedBadgeText", resourceCulture);
            }
        }
        
        public static string FamilySettingsUpsellSubtitle {
            get {
                return ResourceManager.GetString("FamilySettingsUpsellSubtitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsUpsellTitle {
            get {
                return ResourceManager.GetString("FamilySettingsUpsellTitle", resourceCulture);
            }
        }
        
        public static string FamilySettingsViewActivityButtonText {
            get {
                return ResourceManager.GetString("FamilySettingsViewActivityButtonText", resourceCulture);
            }
        }
        
        public static string FastestServer {
            get {
                return ResourceManager.GetString("FastestServer", resourceCulture);
            }
        }
        
        public static string FastestServerCardAltText {
            get {
                return ResourceManager.GetString("FastestServerCardAltText", resourceCulture);
            }
        }
        
        public static string FastestText {
            get {
                return ResourceManager.GetString("FastestText", resourceCulture);
            }
        }
        
        public static string FeedbackEnginenotificationDescription {
            get {
                return ResourceManager.GetString("FeedbackEnginenotificationDescription", resourceCulture);
            }
        }
        
        public static string FeedbackEngineNotificationSurveyButtonText {
            get {
                return ResourceManager.GetString("FeedbackEngineNotificationSurveyButtonText", resourceCulture);
            }
        }

        public static string FeedbackEngineNotificationTitle {
            get {
                return ResourceManager.GetString("FeedbackEngineNotificationTitle", resourceCulture);
            }
        }
        
        public static string FileSharingCompletedText {
            get {
                return ResourceManager.GetString("FileSharingCompletedText", resourceCulture);
            }
        }
        
        public static string FileSharingDashboardRecentDevices {
            get {
                return ResourceManager.GetString("FileSharingDashboardRecentDevices", resourceCulture);
            }
        }

        public static string FileSharingDeviceBadgeNotAllowed {
            get {
                return ResourceManager.GetString("FileSharingDeviceBadgeNotAllowed", resourceCulture);
            }
        }
        
        public static string FileSharingDeviceBadgeUnavailable {
            get {
                return ResourceManager.GetString("FileSharingDeviceBadgeUnavailable", resourceCulture);
            }
        }
        
        public static string FileSharingDropFilesArea {
            get {
                return ResourceManager.GetString("FileSharingDropFilesArea", resourceCulture);
            }
        }
        
        public static string FileSharingExternalDevicesGroup {
            get {
                return ResourceManager.GetString("FileSharingExternalDevicesGroup", resourceCulture);
            }
        }
        
        public static string FileSharingFromText {
            get {
                return ResourceManager.GetString("FileSharingFromText", resourceCulture);
            }
        }

        public static string FileSharingLinkExternalDevice {
            get {
                return ResourceManager.GetString("FileSharingLinkExternalDevice", resourceCulture);
            }
        }
        
        public static string FileSharingLinkNewDevice {
            get {
                return ResourceManager.GetString("FileSharingLinkNewDevice", resourceCulture);
            }
        }
        
        public static string FileSharingLinkPersonalDevice {
            get {
                return ResourceManager.GetString("FileSharingLinkPersonalDevice", resourceCulture);
            }
        }
        
        public static string FileSharingPermissionSubtitle {
            get {
                return ResourceManager.GetString("FileSharingPermissionSubtitle", resourceCulture);
            }
        }
        
        public static string FileSharingPermissionTitle {
            get {
                return ResourceManager.GetString("FileSharingPermissionTitle", resourceCulture);
            }
        }
        
        public static string FileSharingPersonalDevicesGroup {
            get {
                return ResourceManager.GetString("FileSharingPersonalDevicesGroup", resourceCulture);
            }
        }
        
        public static string FileSharingReceivedTextNonCapital {
            get {
                return ResourceManager.GetString("FileSharingReceivedTextNonCapital", resourceCulture);
            }
        }
        
        public static string FileSharingReceivingCanceledText {
            get {
                return ResourceManager.GetString("FileSharingReceivingCanceledText", resourceCulture);
            }
        }
        
        public static string FileSharingReceivingText {
            get {
                return ResourceManager.GetString("FileSharingReceivingText", resourceCulture);
            }
        }

        public static string FileSharingReviewConfirmSelected {
            get {
                return ResourceManager.GetString("FileSharingReviewConfirmSelected", resourceCulture);
            }
        }
        
        public static string FileSharingReviewDeclineAll {
            get {
                return ResourceManager.GetString("FileSharingReviewDeclineAll", resourceCulture);
            }
        }
        
        public static string FileSharingReviewItemCanceledBySender {
            get {
                return ResourceManager.GetString("FileSharingReviewItemCanceledBySender", resourceCulture);
            }
        }
        
        public static string FileSharingReviewSubtitle {
            get {
                return ResourceManager.GetString("FileSharingReviewSubtitle", resourceCulture);
            }
        }
        
        public static string FileSharingReviewTitle {
            get {
                return ResourceManager.GetString("FileSharingReviewTitle", resourceCulture);
            }
        }

        public static string FileSharingSendFilesButton {
            get {
                return ResourceManager.GetString("FileSharingSendFilesButton", resourceCulture);
            }
        }
        
        public static string FileSharingSendFolderButton {
            get {
                return ResourceManager.GetString("FileSharingSendFolderButton", resourceCulture);
            }
        }
        
        public static string FileSharingSendingCanceledText {
            get {
                return ResourceManager.GetString("FileSharingSendingCanceledText", resourceCulture);
            }
        }
        
        public static string FileSharingSendingText {
            get {
                return ResourceManager.GetString("FileSharingSendingText", resourceCulture);
            }
        }
        
        public static string FileSharingSentTextNonCapital {
            get {
                return ResourceManager.GetString("FileSharingSentTextNonCapital", resourceCulture);
            }
        }

        public static string FileSharingSidePanelItemTooltip {
            get {
                return ResourceManager.GetString("FileSharingSidePanelItemTooltip", resourceCulture);
            }
        }
        
        public static string FileSharingToText {
            get {
                return ResourceManager.GetString("FileSharingToText", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersGroupIncoming {
            get {
                return ResourceManager.GetString("FileSharingTransfersGroupIncoming", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersGroupLastMonth {
            get {
                return ResourceManager.GetString("FileSharingTransfersGroupLastMonth", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersGroupThisWeek {
            get {
                return ResourceManager.GetString("FileSharingTransfersGroupThisWeek", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersGroupToday {
            get {
                return ResourceManager.GetString("FileSharingTransfersGroupToday", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersHistoryEmpty {
            get {
                return ResourceManager.GetString("FileSharingTransfersHistoryEmpty", resourceCulture);
            }
        }
        
        public static string FileSharingTransfersNewTransferEmpty {
            get {
                return ResourceManager.GetString("FileSharingTransfersNewTransferEmpty", resourceCulture);
            }
        }
        
        public static string FileTransfersNoQualityLossSubTitle {
            get {
                return ResourceManager.GetString("FileTransfersNoQualityLossSubTitle", resourceCulture);
            }
        }
        
        public static string FileTransfersNoQualityLossTitle {
            get {
                return ResourceManager.GetString("FileTransfersNoQualityLossTitle", resourceCulture);
            }
        }
        
        public static string FileTransfersSubTitle {
            get {
                return ResourceManager.GetString("FileTransfersSubTitle", resourceCulture);
            }
        }
        
        public static string FileTransfersTitle {
            get {
                return ResourceManager.GetString("FileTransfersTitle", resourceCulture);
            }
        }
        
        public static string FileTransfersWithoutLimitsSubTitle {
            get {
                return ResourceManager.GetString("FileTransfersWithoutLimitsSubTitle", resourceCulture);
            }
        }
        
        public static string FileTransfersWithoutLimitsTitle {
            get {
                return ResourceManager.GetString("FileTransfersWithoutLimitsTitle", resourceCulture);
            }
        }
        
        public static string FileTransferTabAllTransfers {
            get {
                return ResourceManager.GetString("FileTransferTabAllTransfers", resourceCulture);
            }
        }
        
        public static string FileTransferTabStartNewTransfer {
            get {
                return ResourceManager.GetString("FileTransferTabStartNewTransfer", resourceCulture);
            }
        }
        
        public static string FileTransferTitleBeforeCards {
            get {
                return ResourceManager.GetString("FileTransferTitleBeforeCards", resourceCulture);
            }
        }
        
        public static string FirstSystemScanModalBodyText {
            get {
                return ResourceManager.GetString("FirstSystemScanModalBodyText", resourceCulture);
            }
        }
        
        public static string FirstSystemScanModalCancelButtonText {
            get {
                return ResourceManager.GetString("FirstSystemScanModalCancelButtonText", resourceCulture);
            }
        }
        
        public static string FirstSystemScanModalHeading {
            get {
                return ResourceManager.GetString("FirstSystemScanModalHeading", resourceCulture);
            }
        }
        
        public static string FirstSystemScanModalScanNowButtonText {
            get {
                return ResourceManager.GetString("FirstSystemScanModalScanNowButtonText", resourceCulture);
            }
        }
        
        public static string FullInternetKillSwitchStayInvisibleOnLanText {
            get {
                return ResourceManager.GetString("FullInternetKillSwitchStayInvisibleOnLanText", resourceCulture);
            }
        }
        
        public static string GeneralSettingsShowNotificationsDescription {
            get {
                return ResourceManager.GetString("GeneralSettingsShowNotificationsDescription", resourceCulture);
            }
        }
        
        public static string GeneralSettingsStartMinimizedDescription {
            get {
                return ResourceManager.GetString("GeneralSettingsStartMinimizedDescription", resourceCulture);
            }
        }
        
        public static string GeneralSettingsStartOnStartupDescription {
            get {
                return ResourceManager.GetString("GeneralSettingsStartOnStartupDescription", resourceCulture);
            }
        }
        
        public static string GeneralSettingsText {
            get {
                return ResourceManager.GetString("GeneralSettingsText", resourceCulture);
            }
        }
        
        public static string GenericLoginError {
            get {
                return ResourceManager.GetString("GenericLoginError", resourceCulture);
            }
        }
        
        public static string GenericVpnConnectionError {
            get {
                return ResourceManager.GetString("GenericVpnConnectionError", resourceCulture);
            }
        }
        
        public static string GetDarkWebMonitorProTitle {
            get {
                return ResourceManager.GetString("GetDarkWebMonitorProTitle", resourceCulture);
            }
        }
        
        public static string GooglePlay {
            get {
                return ResourceManager.GetString("GooglePlay", resourceCulture);
            }
        }
        
        public static string GotIt {
            get {
                return ResourceManager.GetString("GotIt", resourceCulture);
            }
        }
        
        public static string HeadingChooseLocationLeapOnboarding {
            get {
                return ResourceManager.GetString("HeadingChooseLocationLeapOnboarding", resourceCulture);
            }
        }
        
        public static string HeadingReadyToConnectLeapOnboarding {
            get {
                return ResourceManager.GetString("HeadingReadyToConnectLeapOnboarding", resourceCulture);
            }
        }
        
        public static string HelpButtonText {
            get {
                return ResourceManager.GetString("HelpButtonText", resourceCulture);
            }
        }
        
        public static string HelpSubtitle {
            get {
                return ResourceManager.GetString("HelpSubtitle", resourceCulture);
            }
        }
        
        public static string HelpTitle {
            get {
                return ResourceManager.GetString("HelpTitle", resourceCulture);
            }
        }
        
        public static string HideBackgroundProcessesText {
            get {
                return ResourceManager.GetString("HideBackgroundProcessesText", resourceCulture);
            }
        }
        
        public static string HyphensInFortOrAtTheEnd {
            get {
                return ResourceManager.GetString("HyphensInFortOrAtTheEnd", resourceCulture);
            }
        }
        
        public static string InAppNotificationsDismissText {
            get {
                return ResourceManager.GetString("InAppNotificationsDismissText", resourceCulture);
            }
        }
        
        public static string InAppNotificationsLeapPopupHeaderText {
            get {
                return ResourceManager.GetString("InAppNotificationsLeapPopupHeaderText", resourceCulture);
            }
        }
   
        public static string InAppNotificationsLeapPopupNoNotificationsBody {
            get {
                return ResourceManager.GetString("InAppNotificationsLeapPopupNoNotificationsBody", resourceCulture);
            }
        }

        public static string InAppNotificationsLeapPopupNoNotificationsHeader {
            get {
                return ResourceManager.GetString("InAppNotificationsLeapPopupNoNotificationsHeader", resourceCulture);
            }
        }

        public static string IncogniButtonText {
            get {
                return ResourceManager.GetString("IncogniButtonText", resourceCulture);
            }
        }

        public static string IncogniFinishSetupLinkText {
            get {
                return ResourceManager.GetString("IncogniFinishSetupLinkText", resourceCulture);
            }
        }

        public static string IncogniOpenLinkText {
            get {
                return ResourceManager.GetString("IncogniOpenLinkText", resourceCulture);
            }
        }

        public static string IncogniPopupAnd {
            get {
                return ResourceManager.GetString("IncogniPopupAnd", resourceCulture);
            }
        }
        
        public static string IncogniPopupParagraph1 {
            get {
                return ResourceManager.GetString("IncogniPopupParagraph1", resourceCulture);
            }
        }
        
        public static string IncogniPopupParagraph2 {
            get {
                return ResourceManager.GetString("IncogniPopupParagraph2", resourceCulture);
            }
        }
    }
}
