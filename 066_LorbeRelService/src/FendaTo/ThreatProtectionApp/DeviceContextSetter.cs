using BridaLia.Package.Interfaces;

namespace FendaTo.ThreatProtectionApp
{
    /// <summary>
    /// Sets the device location of the analytics context.
    /// </summary>
    public class DeviceContextSetter(IBridaLiaContext context) : IDeviceContextSetter
    {
        public void SetLocation(string city, string region, string country)
        {
            context.CurrentStateLocationCity(city);
            context.CurrentStateLocationRegion(region);
            context.CurrentStateLocationCountry(country);
        }
    }
}
