/*
 * Exposes the current Wi-Fi properties to consumers through one read-only property.
 */
using LorbeRel.Core.Models.Wifi;

namespace LorbeRel.Core.Interfaces.WiFI
{
    public interface IWiFiObserver
    {
        CurrentWifiProperties CurrentWifiProperties { get; }
    }
}
