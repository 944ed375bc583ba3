namespace FendaTo.ThreatProtectionApp
{
    /// <summary>
    /// Writes the device's approximate location into the analytics device context.
    /// </summary>
    public interface IDeviceContextSetter
    {
        void SetLocation(string city, string region, string country);
    }
}
