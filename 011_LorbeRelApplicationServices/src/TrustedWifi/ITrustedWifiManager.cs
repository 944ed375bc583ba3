/*
 * Contract for querying, adding and removing trusted Wi-Fi networks, with events for both changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.TrustedWifi;

public interface ITrustedWifiManager
{
    Task<bool> IsTrustedWifiAvailable();

    Task<bool> CanInitPopupToMakeTrustedWifiAvailable();

    Task<bool> IsConnectedToTrustedWifi();

    Task<IEnumerable<Wifi>> GetTrustedWifiNetworks();

    Task<string?> GetConnectedWifiNetworkSSID();

    Task TrustWifi(Wifi wifi);

    Task UntrustWifi(Wifi wifi);

    /// <summary>
    /// Unlike TrustedWifiRemoved, this event passes no Wifi, so a handler that needs the new
    /// network has to query the list.
    /// </summary>
    event EventHandler TrustedWifiAdded;

    event EventHandler<Wifi> TrustedWifiRemoved;
}
