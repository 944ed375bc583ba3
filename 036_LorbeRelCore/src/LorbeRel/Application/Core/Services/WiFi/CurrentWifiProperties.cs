/*
 * Holds two fixed flags about the current Wi-Fi network: whether it is unsecure and whether it is
 * trusted.
 */
namespace LorbeRel.Application.Core.Services.WiFi;

public class CurrentWifiProperties
{
    public bool IsWifiUnsecure { get; }
    public bool IsWifiTrusted { get; }

    public CurrentWifiProperties(bool isWifiUnsecure, 
        bool isWifiTrusted)
    {
        IsWifiUnsecure = isWifiUnsecure;
        IsWifiTrusted = isWifiTrusted;
    }
}
