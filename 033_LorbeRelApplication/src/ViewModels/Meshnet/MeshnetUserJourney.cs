/*
 * Holds the Meshnet string keys, each set with nameof, so each value is exactly its own
 * identifier: MeshnetToggledOn holds "MeshnetToggledOn". Identifiers in one class are unique, so
 * no two values here can be equal. The class is public and the members are public const, so the
 * compiler copies each value into every assembly that reads it, and changing a value means
 * rebuilding those readers. Many settings come as ToggledOn/ToggledOff pairs, and the caller must
 * pick the member that matches the new state.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Meshnet;

public static class MeshnetUserJourney
{
    /// <summary>
    /// Renaming one of these constants, for example with a refactoring tool, also changes the
    /// string it holds, because nameof follows the identifier. Code that compares against the old
    /// text would then stop matching.
    /// </summary>
    public const string MeshnetDeviceFileSharingLearnMoreHyperlinkClicked = nameof(MeshnetDeviceFileSharingLearnMoreHyperlinkClicked);
    public const string MeshnetDeviceTrafficRoutingLearnMoreHyperlinkClicked = nameof(MeshnetDeviceTrafficRoutingLearnMoreHyperlinkClicked);
    public const string MeshnetDeviceRemoteAccessLearnMoreHyperlinkClicked = nameof(MeshnetDeviceRemoteAccessLearnMoreHyperlinkClicked);
    /// <summary>
    /// Each linked-device permission has an On and an Off key whose values differ only in the last
    /// word. Mapping a bool means choosing LinkedDevicesAllowTrafficRoutingToggledOn for true and
    /// LinkedDevicesAllowTrafficRoutingToggledOff for false.
    /// </summary>
    public const string LinkedDevicesAllowTrafficRoutingToggledOn = nameof(LinkedDevicesAllowTrafficRoutingToggledOn);
    public const string LinkedDevicesAllowTrafficRoutingToggledOff = nameof(LinkedDevicesAllowTrafficRoutingToggledOff);
    public const string LinkedDevicesAllowFileSharingToggledOn = nameof(LinkedDevicesAllowFileSharingToggledOn);
    public const string LinkedDevicesAllowFileSharingToggledOff = nameof(LinkedDevicesAllowFileSharingToggledOff);
    public const string LinkedDevicesAllowIncomingConnectionToggledOn = nameof(LinkedDevicesAllowIncomingConnectionToggledOn);
    public const string LinkedDevicesAllowIncomingConnectionToggledOff = nameof(LinkedDevicesAllowIncomingConnectionToggledOff);
    public const string LinkedDevicesAllowLocalNetworkAccessToggledOn = nameof(LinkedDevicesAllowLocalNetworkAccessToggledOn);
    public const string LinkedDevicesAllowLocalNetworkAccessToggledOff = nameof(LinkedDevicesAllowLocalNetworkAccessToggledOff);

    /// <summary>
    /// This is the only key in the invite flow for cancelling. It carries the LinkedDevices prefix,
    /// not the MeshnetInvite prefix used just below.
    /// </summary>
    public const string LinkedDevicesInviteDeviceCancelClicked = nameof(LinkedDevicesInviteDeviceCancelClicked);

    /// <summary>
    /// There are four hyperlink keys for the invite dialog, one per feature link. Each value is the
    /// full identifier, so they stay distinct from the device-detail hyperlink keys above even
    /// where the feature word repeats.
    /// </summary>
    public const string MeshnetInviteDeviceFileSharingHyperlinkClicked = nameof(MeshnetInviteDeviceFileSharingHyperlinkClicked);
    public const string MeshnetInviteDeviceRemoteAccessHyperlinkClicked = nameof(MeshnetInviteDeviceRemoteAccessHyperlinkClicked);
    public const string MeshnetInviteDeviceTrafficRoutingHyperlinkClicked = nameof(MeshnetInviteDeviceTrafficRoutingHyperlinkClicked);
    public const string MeshnetInviteDeviceLocalNetworkHyperlinkClicked = nameof(MeshnetInviteDeviceLocalNetworkHyperlinkClicked);

    /// <summary>
    /// This is a single key with no On/Off partner, so it stands for one action, not a state
    /// change.
    /// </summary>
    public const string MeshnetInvitationSentCloseButtonClicked = nameof(MeshnetInvitationSentCloseButtonClicked);

    /// <summary>
    /// These match the four LinkedDevices permissions one to one (file sharing, incoming
    /// connection, traffic routing, local network access), under the InvitedDevice prefix. The same
    /// permission therefore gives a different string depending on which group the caller uses.
    /// </summary>
    public const string InvitedDeviceAllowFileSharingToggledOn = nameof(InvitedDeviceAllowFileSharingToggledOn);
    public const string InvitedDeviceAllowFileSharingToggledOff = nameof(InvitedDeviceAllowFileSharingToggledOff);
    public const string InvitedDeviceAllowIncomingConnectionToggledOn = nameof(InvitedDeviceAllowIncomingConnectionToggledOn);
    public const string InvitedDeviceAllowIncomingConnectionToggledOff = nameof(InvitedDeviceAllowIncomingConnectionToggledOff);
    public const string InvitedDeviceAllowTrafficRoutingToggledOn = nameof(InvitedDeviceAllowTrafficRoutingToggledOn);
    public const string InvitedDeviceAllowTrafficRoutingToggledOff = nameof(InvitedDeviceAllowTrafficRoutingToggledOff);
    public const string InvitedDeviceAllowLocalNetworkAccessToggledOn = nameof(InvitedDeviceAllowLocalNetworkAccessToggledOn);
    public const string InvitedDeviceAllowLocalNetworkAccessToggledOff = nameof(InvitedDeviceAllowLocalNetworkAccessToggledOff);
    /// <summary>
    /// This has no Meshnet or InvitedDevice prefix, so its value is the bare text
    /// "CloseDeviceInvitationClicked".
    /// </summary>
    public const string CloseDeviceInvitationClicked = nameof(CloseDeviceInvitationClicked);

    /// <summary>
    /// These five On/Off pairs carry no area prefix, so their values are plain words such as
    /// "AlwaysAcceptFilesToggledOn". Any constant elsewhere declared through nameof with the same
    /// identifier would hold an identical string.
    /// </summary>
    public const string AllowIncomingConnectionsToggledOn = nameof(AllowIncomingConnectionsToggledOn);
    public const string AllowIncomingConnectionsToggledOff = nameof(AllowIncomingConnectionsToggledOff);
    public const string AlwaysAcceptFilesToggledOn = nameof(AlwaysAcceptFilesToggledOn);
    public const string AlwaysAcceptFilesToggledOff = nameof(AlwaysAcceptFilesToggledOff);
    public const string AllowPeerLanAccessToggledOn = nameof(AllowPeerLanAccessToggledOn);
    public const string AllowPeerLanAccessToggledOff = nameof(AllowPeerLanAccessToggledOff);
    public const string AllowPeerTrafficRoutingToggledOn = nameof(AllowPeerTrafficRoutingToggledOn);
    public const string AllowPeerTrafficRoutingToggledOff = nameof(AllowPeerTrafficRoutingToggledOff);
    public const string AllowReceiveFilesToggledOn = nameof(AllowReceiveFilesToggledOn);
    public const string AllowReceiveFilesToggledOff = nameof(AllowReceiveFilesToggledOff);

    /// <summary>
    /// There are three separate unlink keys, so the first click and each of the two answers to it
    /// can be told apart in the recorded value.
    /// </summary>
    public const string UnlinkDeviceConfirmClicked = nameof(UnlinkDeviceConfirmClicked);
    public const string UnlinkDeviceCancelClicked = nameof(UnlinkDeviceCancelClicked);
    public const string UnlinkDeviceClicked = nameof(UnlinkDeviceClicked);
    public const string DeviceDetailsClicked = nameof(DeviceDetailsClicked);

    /// <summary>
    /// This is a mixed group of Meshnet-prefixed keys. The MeshnetToggledOff and MeshnetToggledOn
    /// pair sits among them and follows the same On/Off rule as the other toggles.
    /// </summary>
    public const string MeshnetFileShareClicked = nameof(MeshnetFileShareClicked);
    public const string MeshnetDeviceLinkingClicked = nameof(MeshnetDeviceLinkingClicked);
    public const string MeshnetInviteDevicesClicked = nameof(MeshnetInviteDevicesClicked);
    public const string LinkYourOwnDeviceLearnMoreClicked = nameof(LinkYourOwnDeviceLearnMoreClicked);
    public const string MeshnetMyDeviceLearnMoreHyperlinkClicked = nameof(MeshnetMyDeviceLearnMoreHyperlinkClicked);
    public const string MeshnetRemoteAccessHyperlinkClicked = nameof(MeshnetRemoteAccessHyperlinkClicked);
    public const string MeshnetSettingsFileSharingContextToggleClicked = nameof(MeshnetSettingsFileSharingContextToggleClicked);
    public const string MeshnetToggledOff = nameof(MeshnetToggledOff);
    public const string MeshnetToggledOn = nameof(MeshnetToggledOn);
    public const string MeshnetTrafficRoutingHyperlinkClicked = nameof(MeshnetTrafficRoutingHyperlinkClicked);

    /// <summary>
    /// These Item keys carry no area prefix at all. Their values are just
    /// "ItemCancelTransferClicked", "ItemClearFromListClicked" and "ItemOpenFileLocationClicked".
    /// </summary>
    public const string ItemCancelTransferClicked = nameof(ItemCancelTransferClicked);
    public const string ItemClearFromListClicked = nameof(ItemClearFromListClicked);
    public const string ItemOpenFileLocationClicked = nameof(ItemOpenFileLocationClicked);

    /// <summary>
    /// These keys cover invitation answers and the sent and received invitation tabs. The two
    /// cancel-invitation keys differ only by the word Keep, so one button choice is recorded
    /// against the other.
    /// </summary>
    public const string MeshnetCancelInvitationButtonClicked = nameof(MeshnetCancelInvitationButtonClicked);
    public const string MeshnetCancelInvitationKeepButtonClicked = nameof(MeshnetCancelInvitationKeepButtonClicked);
    public const string AcceptDeviceInvitationClicked = nameof(AcceptDeviceInvitationClicked);
    public const string LinkedDeviceLearnMoreHyperlinkClicked = nameof(LinkedDeviceLearnMoreHyperlinkClicked);
    public const string LinkYourOwnDevicePopUpCloseClicked = nameof(LinkYourOwnDevicePopUpCloseClicked);
    public const string LinkedDevicesInviteDeviceClicked = nameof(LinkedDevicesInviteDeviceClicked);
    public const string LinkedDevicesReceivedInvitationsTabClicked = nameof(LinkedDevicesReceivedInvitationsTabClicked);
    public const string LinkedDevicesSentInvitationsTabClicked = nameof(LinkedDevicesSentInvitationsTabClicked);
    public const string MeshnetLinkDeviceRespondButtonClicked = nameof(MeshnetLinkDeviceRespondButtonClicked);
    public const string ReceivedInvitationLinkExternalDeviceHyperlinkClicked = nameof(ReceivedInvitationLinkExternalDeviceHyperlinkClicked);
    public const string RejectDeviceInvitationClicked = nameof(RejectDeviceInvitationClicked);
    public const string SentInvitationCancelClicked = nameof(SentInvitationCancelClicked);
    public const string TrafficRoutingDisclaimerClickedCancel = nameof(TrafficRoutingDisclaimerClickedCancel);
    public const string TrafficRoutingDisclaimerClickedContinue = nameof(TrafficRoutingDisclaimerClickedContinue);
    /// <summary>
    /// The three TrafficRoutingDisclaimer keys put the action after "Clicked" (ClickedCancel,
    /// ClickedContinue), while the learn-more key ends in "Clicked". Callers must use the exact
    /// identifier because the string follows it.
    /// </summary>
    public const string TrafficRoutingDisclaimerLearnMoreClicked = nameof(TrafficRoutingDisclaimerLearnMoreClicked);
    public const string SentInvitationLinkExternalDeviceHyperlinkClicked = nameof(SentInvitationLinkExternalDeviceHyperlinkClicked);
    public const string FileSharingHeaderLearnMoreHyperlinkClicked = nameof(FileSharingHeaderLearnMoreHyperlinkClicked);
    public const string FileTransfersSendFilesButtonClicked = nameof(FileTransfersSendFilesButtonClicked);
    public const string FileTransfersSendFolderButtonClicked = nameof(FileTransfersSendFolderButtonClicked);
    /// <summary>
    /// These two start with Show instead of ending in Clicked. Their values are
    /// "ShowMeshnetInviteLearnMoreModal" and "ShowMeshnetInviteModal".
    /// </summary>
    public const string ShowMeshnetInviteLearnMoreModal = nameof(ShowMeshnetInviteLearnMoreModal);
    public const string ShowMeshnetInviteModal = nameof(ShowMeshnetInviteModal);
    public const string ChangeDownloadLocationClicked = nameof(ChangeDownloadLocationClicked);
    public const string MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked = nameof(MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked);
    public const string MeshnetDetailsVpnServersLearnMoreHyperlinkClicked = nameof(MeshnetDetailsVpnServersLearnMoreHyperlinkClicked);
    public const string MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked = nameof(MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked);
    /// <summary>
    /// The three deactivate keys follow the same pattern as the unlink group: one key for the
    /// opening action and one for each following choice.
    /// </summary>
    public const string DeactivateMeshnetClicked = nameof(DeactivateMeshnetClicked);
    public const string DeactivateMeshnetCancelClicked = nameof(DeactivateMeshnetCancelClicked);
    public const string DeactivateMeshnetRemoveDeviceClicked = nameof(DeactivateMeshnetRemoveDeviceClicked);
    public const string RenameCancelCLicked = nameof(RenameCancelCLicked);
    public const string RenameSaveCLicked = nameof(RenameSaveCLicked);
    public const string RenameResetToMelranexNameClicked = nameof(RenameResetToMelranexNameClicked);
    /// <summary>
    /// This is an On/Off pair for the incoming-connection block switch. It is separate from the
    /// AllowIncomingConnections pair above, so the two switches never share a value.
    /// </summary>
    public const string IncomingConnectionBlockToggledOn = nameof(IncomingConnectionBlockToggledOn);
    public const string IncomingConnectionBlockToggledOff = nameof(IncomingConnectionBlockToggledOff);
    /// <summary>
    /// The transfer keys for accept, decline and review have no Clicked suffix, while the two tab
    /// keys after them do. The value still equals each identifier.
    /// </summary>
    public const string FileSharingAcceptTransfer = nameof(FileSharingAcceptTransfer);
    public const string FileSharingDeclineTransfer = nameof(FileSharingDeclineTransfer);
    public const string FileSharingReviewTransfer = nameof(FileSharingReviewTransfer);
    public const string FileSharingNewTransferTabClicked = nameof(FileSharingNewTransferTabClicked);
    public const string FileSharingHistoryTabClicked = nameof(FileSharingHistoryTabClicked);
    /// <summary>
    /// These are four keys for the safety basics step: continue, cancel and its two document links.
    /// </summary>
    public const string SafetyBasicsClickedContinue = nameof(SafetyBasicsClickedContinue);
    public const string SafetyBasicsClickedCancel = nameof(SafetyBasicsClickedCancel);
    public const string SafetyBasicsTermsOfServiceClicked = nameof(SafetyBasicsTermsOfServiceClicked);
    public const string SafetyBasicsPrivacyPolicyClicked = nameof(SafetyBasicsPrivacyPolicyClicked);
    /// <summary>
    /// This key stands alone, with no On/Off partner.
    /// </summary>
    public const string MeshnetOffInfoCardClicked = nameof(MeshnetOffInfoCardClicked);
}
