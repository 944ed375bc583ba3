/*
 * Immutable snapshot of the current Wi-Fi: its security evaluation and whether it is marked
 * trusted.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.Wifi;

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
