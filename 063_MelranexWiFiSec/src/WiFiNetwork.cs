namespace Melranex.WiFiSec
{
    /// <summary>
    /// A WiFi network in range, known by its SSID.
    /// </summary>
    public class WiFiNetwork
    {
        public string Ssid { get; set; }
    }
}
