/*
 * Identifies the settings pages or sections that a request such as OpenSettings can target. The
 * default value is Overview (0).
 */
namespace LorbeRel.Core.Models.Settings;

public enum SettingType
{
    Overview = 0,
    General = 1,
    AutoConnect = 2,
    KillSwitch = 3,
    SplitTunneling = 4,
    Advanced = 5,
    MyAccount = 6,
    ReferAFriend = 7,
    Connection = 8,
    Support = 9,
    Settings = 10,
    OtherApps = 11,
    BreachScanner = 12,
    Application = 13,
    AdvancedSettings = 14,

    // Members the application's callers use
    Account,
    ConnectAutomaticallyOnStartupQuick,
    DedicatedIp,
    /// <summary>
    /// GENERAL is an alias with value 1, so it compares equal to General.
    /// </summary>
    GENERAL = General,
    /// <summary>
    /// Set explicitly to 18 because implicit numbering would otherwise continue at 2 after GENERAL
    /// and clash with AutoConnect. Values then run on from here, so None is 28 and Threat is 32.
    /// </summary>
    GeneralAboutApp = 18,
    GeneralAccount,
    GeneralAccountOungoingResetInProgress,
    GeneralAccountSubscription,
    GeneralOtherSettings,
    GeneralServerConnections,
    GeneralUpdateAvailable,
    InternetKillSwitch,
    Lorberel,
    MobileApps,
    None,
    ProtocolSettings,
    ReferFriend,
    Routing,
    Threat
}
