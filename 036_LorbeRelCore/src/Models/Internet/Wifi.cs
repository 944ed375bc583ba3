/*
 * Wi-Fi network identified by its SSID.
 */
namespace LorbeRel.Core.Models.Internet;

public class Wifi
{
    public Wifi(string ssid)
    {
        SSID = ssid;
    }

    public string SSID { get; }

    /// <summary>
    /// Two instances are equal when their SSIDs match with ordinal, case-sensitive string
    /// comparison; null or any other type compares unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is Wifi wifi && wifi.SSID == SSID;
    }
}
