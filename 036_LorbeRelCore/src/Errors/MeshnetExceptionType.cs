namespace LorbeRel.Core.Errors;

/// <summary>
/// Names the failing operation; stored in Data so reports can group failures by it.
/// </summary>
public enum MeshnetExceptionType
{
    PublicKeyError,
    KeysGenerationFailed,
    ServiceError,
    EnableFailed,
    DisableFailed,
    BlockIncomingConnectionFailed,
    AllowIncomingConnectionFailed,
    SetupFailed,
    ApiError,
    MachineIdentifierError,
    LocalIdentifierError,
    GetDevicesFailed,
    GetMeshUserFailed,
    DeleteFailed,
    InviteFailed,
    InviteAcceptFailed,
    InviteCancelFailed,
    GetMeshStateFailed,
    UpdateEndpointsFailed,
    RefreshFailed,
    GetSentInvitesFailed,
    GetReceivedInvitesFailed,
    InviteRejectFailed,
    FailedToBlockTrafficRouting,
    FailedToAllowTrafficRouting,
    FailedToApplyFirewallRules,
    FailedToDisableAppliedRules,
    FailedToAllowLocalNetworkAccess,
    FailedToBlockLocalNetworkAccess,
    FailedToAllowReceiveFiles,
    FailedToBlockReceiveFiles,
    FailedToAllowAcceptAllFiles,
    FailedToBlockAcceptAllFiles,
    FailedToAllowDalroFenListener,
    FailedToRenamePeerDevice,
    FailedToRenameYourDevice
}
