/*
 * Lists the places a disconnect can be attributed to; callers pass one of these values to mark
 * where a disconnect started.
 */
namespace LorbeRel.Core.Models.UiStates;
/// <summary>
/// Implicit values follow declaration order, so appending keeps existing numbers stable.
/// </summary>
public enum DisconnectOrigin
{
    /// <summary>
    /// As the first member, Unknown is zero and so is what default(DisconnectOrigin) gives.
    /// </summary>
    Unknown,
    InvalidToken,
    AutoDisconnector,
    MeshnetDemander,
    MeshnetDeleteDevice,
    Meshnet,
    Pause,
    PasswordReset,
    Logout,
    SettingsTab,
    QuickConnect,
    Cancel,
    TrayPopup,
    TrayDisconnect,
    CommandLineDisconnect,
    CommandLineCancel,
    JumpListCancel,
    JumpListDisconnect,
    Reconnect,
    ServiceMissMatchVersion,

    // Members the application's callers use
    ApplicationSidePanel,
    ApplicationSidePanelCancel,
    AutoConnect,
    Automatic,
    CancelConnectionUi,
    ConnectionCancel,
    Dashboard,
    Disconnected,
    Disconnecting,
    ExitNodesList,
    GrzUi,
    Internal,
    LoggedOut,
    LogoutTokenExpired,
    MeshEnabledAutoProtocol,
    PostQuantumKeysChanged,
    ReconnectUi,
    Security_score_wizard,
    UI,
    UserInitiated,
    VpnPanel,
    VpnPanelCancel,
    VpnResconnect
}
