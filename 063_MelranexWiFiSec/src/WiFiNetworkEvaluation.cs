namespace Melranex.WiFiSec
{
    /// <summary>
    /// The scanner's verdict on one network.
    /// </summary>
    public class WiFiNetworkEvaluation
    {
        public WiFiNetwork Network { get; set; }
    }
}
