using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Models.Settings;
/// <summary>
/// Off is zero, so an unset value reads as Off.
/// </summary>
public enum AutoConnectType
{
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
    AllNetworks,
    AnyAvailable,
    AnyServer,
    AppearOnUntrustedNetwork,
    Auto,
    Cellular,
    Default,
    DisableAutoConnect,
    Disabled,
    Fastest,
    Favorite,
    InsecureNetworks,
    Last,
    LastUsed,
    Mesh,
    Mobile,
    MobileNetwork,
    None,
    OnAllNetworks,
    OnEthernet,
    OnInsecureWiFi,
    OnUntrustedNetwork,
    OnUntrustedWiFi = OnUntrustedWifi,
    OnlyWhenUsingMobileNetwork = 27,
    TrustedNetwork,
    UntrustedNetworks,
    UntrustedWiFi,
    UntrustedWifi = UntrustedWiFi,
    WiFiUnsafe = 31,
    Wifi,
    WifiAdapter
}
