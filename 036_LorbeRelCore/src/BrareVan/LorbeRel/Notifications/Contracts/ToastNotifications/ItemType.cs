/*
 * A plain enum with implicit values counting from zero, so Unknown is both the first member and
 * default(ItemType); inserting or reordering members shifts the numbers of every later one.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

/// <summary>
/// What a notification's analytics event is about.
/// </summary>
public enum ItemType
{
    Unknown,
    Connect,
    Disconnect,
    SettingsDmz,
    SettingsStealth,
    SettingsThreatProtectionLite,
    SettingsNetworkLockdown,
    SettingsKillSwitch,
    SettingsAutoConnect,
    SettingsAskToConnectTrustedWiFi,
    SettingsAskToConnectUntrustedWiFi,
    SettingsAskToConnectCellularData,
    PushNotification,
    ClickTarget,
}
