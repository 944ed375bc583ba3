/*
 * A struct message with settable Wi-Fi state: whether a Wi-Fi is connected, and its SSID, which is
 * null in a default value.
 */
namespace LorbeRel.Core.Messages.Connection
{
    public struct TrustWifiChangedMessage
    {
        public TrustWifiChangedMessage(bool isConnectedToWifi, string ssID)
        {
            IsConnectedToWifi = isConnectedToWifi;
            SSID = ssID;
        }

        public bool IsConnectedToWifi { get; set; }

        public string SSID { get; set; }
    }
}
