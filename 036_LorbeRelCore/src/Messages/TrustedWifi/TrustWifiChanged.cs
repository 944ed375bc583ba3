/*
 * Event value holding a Wi-Fi connection flag and an SSID string, both set from the primary
 * constructor and still settable afterwards.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.TrustedWifi;

public struct TrustWifiChanged(bool isConnectedToWifi, string ssID) : IBaseEvent
{
    public bool IsConnectedToWifi { readonly get; set; } = isConnectedToWifi;
    public string SSID { readonly get; set; } = ssID;
}
