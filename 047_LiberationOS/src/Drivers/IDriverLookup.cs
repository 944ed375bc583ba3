namespace Liberation.OS.Drivers
{
    public interface IDriverLookup
    {
        /// <summary>
        /// The installed kernel driver service of that name, or null when none is installed.
        /// </summary>
        DriverInfo? GetDriverInfo(string driverName);
    }
}
