/*
 * Immutable snapshot pairing the Wi-Fi security evaluation with whether the connected network is
 * trusted. WiFiObserver replaces it as a whole.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Wifi;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Services.WiFi;

public readonly struct CurrentWifiProperties
{
    public CurrentWifiProperties(WiFiEvaluation wifiSecurityStatus, bool isWifiTrusted)
    {
        WifiSecurityStatus = wifiSecurityStatus;
        IsWifiTrusted = isWifiTrusted;
    }

    public WiFiEvaluation WifiSecurityStatus { get; }
    public bool IsWifiTrusted { get; }
}
