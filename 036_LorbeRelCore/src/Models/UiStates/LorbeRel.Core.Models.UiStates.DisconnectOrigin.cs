namespace LorbeRel.Core.Models.UiStates;
/// <summary>
/// Implicit values follow declaration order, so appending keeps existing numbers stable.
/// </summary>
public enum DisconnectOrigin
{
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
    ServiceMissMatchVersion
}
