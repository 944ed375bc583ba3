namespace LorbeRel.Resources.Properties {
    
    
    public partial class Translations {
        
        public static string MeshnetCannotBeTurnedOnConflictingATBDialogBody {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingATBDialogBody", resourceCulture);
            }
        }
        
        public static string MeshnetCannotBeTurnedOnConflictingATBDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingATBDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetCannotBeTurnedOnConflictingDialogBody {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingDialogBody", resourceCulture);
            }
        }
        
        public static string MeshnetCannotBeTurnedOnConflictingDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetCannotBeTurnedOnConflictingDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemLinkText {
            get {
                return ResourceManager.GetString("MeshnetCardItemLinkText", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemManageFeatureText {
            get {
                return ResourceManager.GetString("MeshnetCardItemManageFeatureText", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemPendingInvitationText {
            get {
                return ResourceManager.GetString("MeshnetCardItemPendingInvitationText", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemPendingTransferText {
            get {
                return ResourceManager.GetString("MeshnetCardItemPendingTransferText", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemRequiresActionText {
            get {
                return ResourceManager.GetString("MeshnetCardItemRequiresActionText", resourceCulture);
            }
        }
        
        public static string MeshnetCardItemTitle {
            get {
                return ResourceManager.GetString("MeshnetCardItemTitle", resourceCulture);
            }
        }
        
        public static string MeshnetChangeProtocolToValsaLia {
            get {
                return ResourceManager.GetString("MeshnetChangeProtocolToValsaLia", resourceCulture);
            }
        }
        
        public static string MeshnetChangeProtocolToValsaLiaAndReconnect {
            get {
                return ResourceManager.GetString("MeshnetChangeProtocolToValsaLiaAndReconnect", resourceCulture);
            }
        }
        
        public static string MeshnetChangeProtocolToValsaLiaDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetChangeProtocolToValsaLiaDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetContextMenuItemConnect {
            get {
                return ResourceManager.GetString("MeshnetContextMenuItemConnect", resourceCulture);
            }
        }
        
        public static string MeshnetCouldntConnect {
            get {
                return ResourceManager.GetString("MeshnetCouldntConnect", resourceCulture);
            }
        }
        
        public static string MeshnetDeleteDeviceHeader {
            get {
                return ResourceManager.GetString("MeshnetDeleteDeviceHeader", resourceCulture);
            }
        }
        
        public static string MeshnetDeleteExternalDeviceMessageText {
            get {
                return ResourceManager.GetString("MeshnetDeleteExternalDeviceMessageText", resourceCulture);
            }
        }
        
        public static string MeshnetDeleteLocalDeviceMessageText {
            get {
                return ResourceManager.GetString("MeshnetDeleteLocalDeviceMessageText", resourceCulture);
            }
        }
        
        public static string MeshnetDemanderChangeProtocol {
            get {
                return ResourceManager.GetString("MeshnetDemanderChangeProtocol", resourceCulture);
            }
        }
        
        public static string MeshnetDemanderDisablePostQuantumAndReconnectBody {
            get {
                return ResourceManager.GetString("MeshnetDemanderDisablePostQuantumAndReconnectBody", resourceCulture);
            }
        }
        
        public static string MeshnetDemanderDisablePostQuantumAndReconnectHeader {
            get {
                return ResourceManager.GetString("MeshnetDemanderDisablePostQuantumAndReconnectHeader", resourceCulture);
            }
        }
        
        public static string MeshnetDemanderDisablePostQuantumBody {
            get {
                return ResourceManager.GetString("MeshnetDemanderDisablePostQuantumBody", resourceCulture);
            }
        }
        
        public static string MeshnetDemanderDisablePostQuantumHeader {
            get {
                return ResourceManager.GetString("MeshnetDemanderDisablePostQuantumHeader", resourceCulture);
            }
        }
        
        public static string MeshnetDeprecatedVersionViewHeader {
            get {
                return ResourceManager.GetString("MeshnetDeprecatedVersionViewHeader", resourceCulture);
            }
        }
        
        public static string MeshnetDeprecatedVersionViewSubheader {
            get {
                return ResourceManager.GetString("MeshnetDeprecatedVersionViewSubheader", resourceCulture);
            }
        }
        
        public static string MeshnetDeviceLinkingDocumentationButton {
            get {
                return ResourceManager.GetString("MeshnetDeviceLinkingDocumentationButton", resourceCulture);
            }
        }
        
        public static string MeshnetDeviceMightBeOffline {
            get {
                return ResourceManager.GetString("MeshnetDeviceMightBeOffline", resourceCulture);
            }
        }
        
        public static string MeshnetDevicePeerInfoToolTip {
            get {
                return ResourceManager.GetString("MeshnetDevicePeerInfoToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetDeviceTooltipTrafficRoutingNotSupportedMobile {
            get {
                return ResourceManager.GetString("MeshnetDeviceTooltipTrafficRoutingNotSupportedMobile", resourceCulture);
            }
        }
        
        public static string MeshnetDisconnectAutoProtocolDescription {
            get {
                return ResourceManager.GetString("MeshnetDisconnectAutoProtocolDescription", resourceCulture);
            }
        }
        
        public static string MeshnetDisconnectConfirm {
            get {
                return ResourceManager.GetString("MeshnetDisconnectConfirm", resourceCulture);
            }
        }
        
        public static string MeshnetDisconnectDescription {
            get {
                return ResourceManager.GetString("MeshnetDisconnectDescription", resourceCulture);
            }
        }
        
        public static string MeshnetDisconnectHeader {
            get {
                return ResourceManager.GetString("MeshnetDisconnectHeader", resourceCulture);
            }
        }
        
        public static string MeshnetEmptyInvitedDevicesListText {
            get {
                return ResourceManager.GetString("MeshnetEmptyInvitedDevicesListText", resourceCulture);
            }
        }
        
        public static string MeshnetEmptyListText {
            get {
                return ResourceManager.GetString("MeshnetEmptyListText", resourceCulture);
            }
        }
        
        public static string MeshnetEmptyReceivedInvitedDevicesListSubtitle {
            get {
                return ResourceManager.GetString("MeshnetEmptyReceivedInvitedDevicesListSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetEmptySentInvitedDevicesListSubtitle {
            get {
                return ResourceManager.GetString("MeshnetEmptySentInvitedDevicesListSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetExpiredInviteModalHeader {
            get {
                return ResourceManager.GetString("MeshnetExpiredInviteModalHeader", resourceCulture);
            }
        }
        
        public static string MeshnetExpiredInviteModalSubHeader {
            get {
                return ResourceManager.GetString("MeshnetExpiredInviteModalSubHeader", resourceCulture);
            }
        }
        
        public static string MeshnetExploreHowToArticles {
            get {
                return ResourceManager.GetString("MeshnetExploreHowToArticles", resourceCulture);
            }
        }
        
        public static string MeshnetFilesColumnName {
            get {
                return ResourceManager.GetString("MeshnetFilesColumnName", resourceCulture);
            }
        }
        
        public static string MeshnetFileShareZipDescription {
            get {
                return ResourceManager.GetString("MeshnetFileShareZipDescription", resourceCulture);
            }
        }
        
        public static string MeshnetFileShareZipTittle {
            get {
                return ResourceManager.GetString("MeshnetFileShareZipTittle", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_CancelTransferTooltip {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_CancelTransferTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_ClearTransferHistoryTooltip {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_ClearTransferHistoryTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_CompletedTransferTooltip {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_CompletedTransferTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_FailedTransferText {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_FailedTransferText", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_OpenFileLocationTooltip {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_OpenFileLocationTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_ThrottledTransferText {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_ThrottledTransferText", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharing_WaitingTransferText {
            get {
                return ResourceManager.GetString("MeshnetFileSharing_WaitingTransferText", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingAccept {
            get {
                return ResourceManager.GetString("MeshnetFileSharingAccept", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingAcceptAll {
            get {
                return ResourceManager.GetString("MeshnetFileSharingAcceptAll", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingCantAccessFileToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingCantAccessFileToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingCardSubtitle {
            get {
                return ResourceManager.GetString("MeshnetFileSharingCardSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingCardTitle {
            get {
                return ResourceManager.GetString("MeshnetFileSharingCardTitle", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingCheckSumFinalizing {
            get {
                return ResourceManager.GetString("MeshnetFileSharingCheckSumFinalizing", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingCheckSumVerifying {
            get {
                return ResourceManager.GetString("MeshnetFileSharingCheckSumVerifying", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingDecline {
            get {
                return ResourceManager.GetString("MeshnetFileSharingDecline", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingDeviceDisplayNameSeparator {
            get {
                return ResourceManager.GetString("MeshnetFileSharingDeviceDisplayNameSeparator", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingDownloadedFile {
            get {
                return ResourceManager.GetString("MeshnetFileSharingDownloadedFile", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingDownloadedFiles {
            get {
                return ResourceManager.GetString("MeshnetFileSharingDownloadedFiles", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingFileTransferFrom {
            get {
                return ResourceManager.GetString("MeshnetFileSharingFileTransferFrom", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingFinishedNotificationOpenFileLocationButton {
            get {
                return ResourceManager.GetString("MeshnetFileSharingFinishedNotificationOpenFileLocationButton", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingFinishedNotificationReviewButton {
            get {
                return ResourceManager.GetString("MeshnetFileSharingFinishedNotificationReviewButton", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingHasFailed {
            get {
                return ResourceManager.GetString("MeshnetFileSharingHasFailed", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingIncomingIconToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingIncomingIconToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingInOutDisabledIconToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingInOutDisabledIconToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingInOutEnabledIconToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingInOutEnabledIconToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingMultipleFiles {
            get {
                return ResourceManager.GetString("MeshnetFileSharingMultipleFiles", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingMultipleFilesCount {
            get {
                return ResourceManager.GetString("MeshnetFileSharingMultipleFilesCount", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingNotificationInProgress {
            get {
                return ResourceManager.GetString("MeshnetFileSharingNotificationInProgress", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingNotificationSeeDetails {
            get {
                return ResourceManager.GetString("MeshnetFileSharingNotificationSeeDetails", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingOutgoingIconToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingOutgoingIconToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingPeerSentFile {
            get {
                return ResourceManager.GetString("MeshnetFileSharingPeerSentFile", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingPeerSentFiles {
            get {
                return ResourceManager.GetString("MeshnetFileSharingPeerSentFiles", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingPeerSentFileTitle {
            get {
                return ResourceManager.GetString("MeshnetFileSharingPeerSentFileTitle", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingReview {
            get {
                return ResourceManager.GetString("MeshnetFileSharingReview", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingSomeFilesFailed {
            get {
                return ResourceManager.GetString("MeshnetFileSharingSomeFilesFailed", resourceCulture);
            }
        }
        
        public static string MeshnetFileSharingTransferNotFoundToolTip {
            get {
                return ResourceManager.GetString("MeshnetFileSharingTransferNotFoundToolTip", resourceCulture);
            }
        }
        
        public static string MeshnetFileTransfersTurnOnSubHeader {
            get {
                return ResourceManager.GetString("MeshnetFileTransfersTurnOnSubHeader", resourceCulture);
            }
        }
        
        public static string MeshnetGenericErrorDialogDescription {
            get {
                return ResourceManager.GetString("MeshnetGenericErrorDialogDescription", resourceCulture);
            }
        }
        
        public static string MeshnetGenericErrorDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetGenericErrorDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetHaveAQuestionAboutFileSharing {
            get {
                return ResourceManager.GetString("MeshnetHaveAQuestionAboutFileSharing", resourceCulture);
            }
        }
        
        public static string MeshnetHaveAQuestionAboutTrafficRouting {
            get {
                return ResourceManager.GetString("MeshnetHaveAQuestionAboutTrafficRouting", resourceCulture);
            }
        }
        
        public static string MeshnetHeader {
            get {
                return ResourceManager.GetString("MeshnetHeader", resourceCulture);
            }
        }
        
        public static string MeshnetHeaderDescription {
            get {
                return ResourceManager.GetString("MeshnetHeaderDescription", resourceCulture);
            }
        }
        
        public static string MeshnetIncomingTrafficRouting {
            get {
                return ResourceManager.GetString("MeshnetIncomingTrafficRouting", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationAlreadyExistsForThisEmailErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetInvitationAlreadyExistsForThisEmailErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationAlreadyExistsForThisEmailErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetInvitationAlreadyExistsForThisEmailErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationNotificationBody {
            get {
                return ResourceManager.GetString("MeshnetInvitationNotificationBody", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationNotificationTitle {
            get {
                return ResourceManager.GetString("MeshnetInvitationNotificationTitle", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationsReceivedListItemButtonRespond {
            get {
                return ResourceManager.GetString("MeshnetInvitationsReceivedListItemButtonRespond", resourceCulture);
            }
        }
        
        public static string MeshnetInvitationToSameDevice {
            get {
                return ResourceManager.GetString("MeshnetInvitationToSameDevice", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalAcceptAndLinkButton {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalAcceptAndLinkButton", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalAllowFileShareCheckboxExplanationText {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalAllowFileShareCheckboxExplanationText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalAllowFileShareCheckboxText {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalAllowFileShareCheckboxText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalRemoAccessCheckboxSubTitleText {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalRemoAccessCheckboxSubTitleText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalRemoAccessCheckboxText {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalRemoAccessCheckboxText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalRoutingCheckboxExplanationText {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalRoutingCheckboxExplanationText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteAcceptModalSubheader {
            get {
                return ResourceManager.GetString("MeshnetInviteAcceptModalSubheader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteDeviceAllowShareFileCheckboxText {
            get {
                return ResourceManager.GetString("MeshnetInviteDeviceAllowShareFileCheckboxText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteDeviceAllowShareFileCheckboxTextExplanationText {
            get {
                return ResourceManager.GetString("MeshnetInviteDeviceAllowShareFileCheckboxTextExplanationText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteErrorSubHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteErrorSubHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteInvalidEmailErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetInviteInvalidEmailErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetInviteInvalidEmailErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteInvalidEmailErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteWindowButtonText {
            get {
                return ResourceManager.GetString("MeshnetInviteWindowButtonText", resourceCulture);
            }
        }
        
        public static string MeshnetInviteWindowLongHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteWindowLongHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteWindowSuccessHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteWindowSuccessHeader", resourceCulture);
            }
        }
        
        public static string MeshnetInviteWindowSuccessSubHeader {
            get {
                return ResourceManager.GetString("MeshnetInviteWindowSuccessSubHeader", resourceCulture);
            }
        }
        
        public static string MeshnetLearnMoreAboutThisPermissionButtonTooltip {
            get {
                return ResourceManager.GetString("MeshnetLearnMoreAboutThisPermissionButtonTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetLearnMoreAboutTrafficRouting {
            get {
                return ResourceManager.GetString("MeshnetLearnMoreAboutTrafficRouting", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceBarSubtitle {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceBarSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceBreadcrumbDescription {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceBreadcrumbDescription", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceBreadcrumbTitle {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceBreadcrumbTitle", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceExternalDeviceButton {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceExternalDeviceButton", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceExternalSubtitle {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceExternalSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetLinkDeviceExternalTitle {
            get {
                return ResourceManager.GetString("MeshnetLinkDeviceExternalTitle", resourceCulture);
            }
        }
        
        public static string MeshnetLinkingExternalDevicesButton {
            get {
                return ResourceManager.GetString("MeshnetLinkingExternalDevicesButton", resourceCulture);
            }
        }
        
        public static string MeshnetLinkYourOwnDeviceExplanatoryText {
            get {
                return ResourceManager.GetString("MeshnetLinkYourOwnDeviceExplanatoryText", resourceCulture);
            }
        }
        
        public static string MeshnetLinkYourOwnDeviceSubtitle {
            get {
                return ResourceManager.GetString("MeshnetLinkYourOwnDeviceSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetLinkYourOwnDeviceTitle {
            get {
                return ResourceManager.GetString("MeshnetLinkYourOwnDeviceTitle", resourceCulture);
            }
        }
        
        public static string MeshnetLocalNetworkCardSubtitle {
            get {
                return ResourceManager.GetString("MeshnetLocalNetworkCardSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetLocalNetworkCardTitle {
            get {
                return ResourceManager.GetString("MeshnetLocalNetworkCardTitle", resourceCulture);
            }
        }
        
        public static string MeshnetMainPageHeadingTitle {
            get {
                return ResourceManager.GetString("MeshnetMainPageHeadingTitle", resourceCulture);
            }
        }
        
        public static string MeshnetManageDevice {
            get {
                return ResourceManager.GetString("MeshnetManageDevice", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumMachineCountReachedErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetMaximumMachineCountReachedErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumMachineCountReachedErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetMaximumMachineCountReachedErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumPeerCountReachedErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetMaximumPeerCountReachedErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumPeerCountReachedErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetMaximumPeerCountReachedErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumPeerCountReachedOnExternalMachineErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetMaximumPeerCountReachedOnExternalMachineErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetMaximumPeerCountReachedOnExternalMachineErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetMaximumPeerCountReachedOnExternalMachineErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMaxPeerCountReachedErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetMaxPeerCountReachedErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetMaxPeerCountReachedErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetMaxPeerCountReachedErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMissingDeviceInfoSubtitle {
            get {
                return ResourceManager.GetString("MeshnetMissingDeviceInfoSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetMultiOsSettingPopupDescription {
            get {
                return ResourceManager.GetString("MeshnetMultiOsSettingPopupDescription", resourceCulture);
            }
        }
        
        public static string MeshnetMultiOsSettingPopupHeader {
            get {
                return ResourceManager.GetString("MeshnetMultiOsSettingPopupHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMultiUserDialogHeader {
            get {
                return ResourceManager.GetString("MeshnetMultiUserDialogHeader", resourceCulture);
            }
        }
        
        public static string MeshnetMultiUserDialogNo {
            get {
                return ResourceManager.GetString("MeshnetMultiUserDialogNo", resourceCulture);
            }
        }
        
        public static string MeshnetMultiUserDialogTitle {
            get {
                return ResourceManager.GetString("MeshnetMultiUserDialogTitle", resourceCulture);
            }
        }
        
        public static string MeshnetMultiUserDialogYes {
            get {
                return ResourceManager.GetString("MeshnetMultiUserDialogYes", resourceCulture);
            }
        }
        
        public static string MeshnetNewTrafficRoutingSubheader {
            get {
                return ResourceManager.GetString("MeshnetNewTrafficRoutingSubheader", resourceCulture);
            }
        }
        
        public static string MeshnetOffScreenSubtitle {
            get {
                return ResourceManager.GetString("MeshnetOffScreenSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetOsContextMenuEnableSubtitle {
            get {
                return ResourceManager.GetString("MeshnetOsContextMenuEnableSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetOsContextMenuEnableTitle {
            get {
                return ResourceManager.GetString("MeshnetOsContextMenuEnableTitle", resourceCulture);
            }
        }
        
        public static string MeshnetOutgoingTrafficRouting {
            get {
                return ResourceManager.GetString("MeshnetOutgoingTrafficRouting", resourceCulture);
            }
        }
        
        public static string MeshnetPeerIsAlreadyVisibleToYourMachineErrorDescription {
            get {
                return ResourceManager.GetString("MeshnetPeerIsAlreadyVisibleToYourMachineErrorDescription", resourceCulture);
            }
        }
        
        public static string MeshnetPeerIsAlreadyVisibleToYourMachineErrorHeader {
            get {
                return ResourceManager.GetString("MeshnetPeerIsAlreadyVisibleToYourMachineErrorHeader", resourceCulture);
            }
        }
        
        public static string MeshnetPeerOffline {
            get {
                return ResourceManager.GetString("MeshnetPeerOffline", resourceCulture);
            }
        }
        
        public static string MeshnetPeerRemoteAccess {
            get {
                return ResourceManager.GetString("MeshnetPeerRemoteAccess", resourceCulture);
            }
        }
        
        public static string MeshnetPendingInvitationButtonText {
            get {
                return ResourceManager.GetString("MeshnetPendingInvitationButtonText", resourceCulture);
            }
        }
        
        public static string MeshnetPendingInvitationHeader {
            get {
                return ResourceManager.GetString("MeshnetPendingInvitationHeader", resourceCulture);
            }
        }
        
        public static string MeshnetPendingInvitationSubheaderNewUi {
            get {
                return ResourceManager.GetString("MeshnetPendingInvitationSubheaderNewUi", resourceCulture);
            }
        }
        
        public static string MeshnetPromoBlockHide {
            get {
                return ResourceManager.GetString("MeshnetPromoBlockHide", resourceCulture);
            }
        }
        
        public static string MeshnetPromoBlockShow {
            get {
                return ResourceManager.GetString("MeshnetPromoBlockShow", resourceCulture);
            }
        }
        
        public static string MeshnetReceivedInvitationsTabTitle {
            get {
                return ResourceManager.GetString("MeshnetReceivedInvitationsTabTitle", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccess {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccess", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessInAllowedTooltip {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessInAllowedTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessInOutAllowedTooltip {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessInOutAllowedTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessInOutNotAllowedTooltip {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessInOutNotAllowedTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessOutAllowedTooltip {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessOutAllowedTooltip", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessPermissionHeader {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessPermissionHeader", resourceCulture);
            }
        }
        
        public static string MeshnetRemoteAccessPermissionSubheader {
            get {
                return ResourceManager.GetString("MeshnetRemoteAccessPermissionSubheader", resourceCulture);
            }
        }
        
        public static string MeshnetRenamePeerDeviceInputFieldSubtitle {
            get {
                return ResourceManager.GetString("MeshnetRenamePeerDeviceInputFieldSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetRenamePeerDeviceSubtitle {
            get {
                return ResourceManager.GetString("MeshnetRenamePeerDeviceSubtitle", resourceCulture);
            }
        }
        
        public static string MeshnetRenameThisDevice {
            get {
                return ResourceManager.GetString("MeshnetRenameThisDevice", resourceCulture);
            }
        }
        
        public static string MeshnetResetToMelranexName {
            get {
                return ResourceManager.GetString("MeshnetResetToMelranexName", resourceCulture);
            }
        }
        
        public static string MeshnetSentInvitationsTabTitle {
            get {
                return ResourceManager.GetString("MeshnetSentInvitationsTabTitle", resourceCulture);
            }
        }
        
        public static string MeshnetSettingsChangeDownloadLocationButtonAltText {
            get {
                return ResourceManager.GetString("MeshnetSettingsChangeDownloadLocationButtonAltText", resourceCulture);
            }
        }
        
        public static string MeshnetSettingWithMultiUsersSubTitle {
            get {
                return ResourceManager.GetString("MeshnetSettingWithMultiUsersSubTitle", resourceCulture);
            }
        }
    }
}
