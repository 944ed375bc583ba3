namespace LorbeRel.Core.Enums;

/// <summary>
/// Represents Windows SENS event type.
/// </summary>
public enum SensLogonEventType
{
    /// <summary>
    /// Order follows the SENS logon event kinds.
    /// </summary>
    Logon,
    Logoff,
    SessionDisconnect,
    SessionReconnect,
    PostShell
}
