
/*
 * Contract exposing the current Wi-Fi properties through a get-only property.
 */
namespace LorbeRel.Application.Services.WiFi;

public interface IWiFiObserver
{
    CurrentWifiProperties CurrentWifiProperties { get; }
}
