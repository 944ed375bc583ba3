/*
 * Auto-connect choices. The four translated types are 0 to 3, further members continue implicitly,
 * and a block of aliases maps other names onto the first four.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Settings;
public enum AutoConnectType
{
    /// <summary>
    /// Only values 0 to 3 carry translation keys; the aliases share them, and the later members
    /// have none.
    /// </summary>
    [TranslationKey(TranslationKeys.Dash_StatusCard_BodyDisconnected_AutoConnect_Current_Off)]
    Off = 0,
    [TranslationKey(TranslationKeys.Dash_StatusCard_BodyDisconnected_AutoConnect_Current_Setting_KnownWiFi)] // cspell:disable-line
    OnUntrustedWifi = 1,
    [TranslationKey(TranslationKeys.Prop_AutoConnect_Ethernet)]
    Ethernet = 2,
    [TranslationKey(TranslationKeys.Dash_StatusCard_BodyDisconnected_AutoConnect_Current_Setting_UntrustedMobile)]
    OnMobileNetworks = 3,

    // Members the application's callers use
    All,
    /// <summary>
    /// Implicit values continue after OnMobileNetworks, with All at 4, AllNetworks at 5, and so on
    /// up to UntrustedNetworks at 16. None of them equals a base type, so OnUntrustedNetwork (15)
    /// is not OnUntrustedWifi (1).
    /// </summary>
    AllNetworks,
    AnyAvailable,
    AnyServer,
    Fastest,
    Favorite,
    InsecureNetworks,
    Last,
    LastUsed,
    Mesh,
    OnAllNetworks,
    OnUntrustedNetwork,
    UntrustedNetworks,

    // Other names the callers give the four types above
    Default = Off,
    /// <summary>
    /// Every alias has an explicit value, so this block shifts no implicit numbers, and an alias
    /// such as Wifi compares equal to OnUntrustedWifi.
    /// </summary>
    Disabled = Off,
    DisableAutoConnect = Off,
    None = Off,
    Auto = OnUntrustedWifi,
    OnInsecureWiFi = OnUntrustedWifi,
    OnUntrustedWiFi = OnUntrustedWifi,
    TrustedNetwork = OnUntrustedWifi,
    UntrustedWiFi = OnUntrustedWifi,
    UntrustedWifi = OnUntrustedWifi,
    WiFiUnsafe = OnUntrustedWifi,
    Wifi = OnUntrustedWifi,
    WifiAdapter = OnUntrustedWifi,
    /// <summary>
    /// AppearOnUntrustedNetwork resolves to Ethernet (2), not to OnUntrustedWifi (1).
    /// </summary>
    AppearOnUntrustedNetwork = Ethernet,
    OnEthernet = Ethernet,
    Cellular = OnMobileNetworks,
    Mobile = OnMobileNetworks,
    MobileNetwork = OnMobileNetworks,
    OnlyWhenUsingMobileNetwork = OnMobileNetworks
}
