/*
 * Tracks trusted Wi-Fi networks and the SSID of the current connection.
 */
using LorbeRel.Core.Models.Internet;

namespace LorbeRel.Core.Interfaces.TrustedWifi;

public interface ITrustedWifiManager
{
    Task<bool> IsTrustedWifiAvailable();

    Task<bool> CanInitPopupToMakeTrustedWifiAvailable();

    Task<bool> IsConnectedToTrustedWifi();

    IEnumerable<Wifi> GetTrustedWifiNetworks();

    Task<string> GetConnectedWifiNetworkSSID();

    Task TrustWifi(Wifi wifi);

    Task UntrustWifi(Wifi wifi);

    /// <summary>
    /// TrustedWifiAdded carries no data, while TrustedWifiRemoved carries the removed Wifi.
    /// </summary>
    event EventHandler TrustedWifiAdded;

    event EventHandler<Wifi> TrustedWifiRemoved;
}
