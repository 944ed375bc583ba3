using Melranex.Utils.Drivers;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// Install takes a full service config. The other operations identify the driver by name only.
    /// </summary>
    public interface IDriverManager
    {
        public void Install(DriverServiceConfig driverServiceConfig);

        public void Uninstall(string driverName);

        public void Start(string driverName);

        public void Stop(string driverName);

        /// <summary>
        /// Compares version of driver installed on machine with driver we ship.
        /// </summary>
        /// <param name="driverPath">Path of the driver we ship.</param>
        /// <param name="driverName">Name of the driver installed on the system.</param>

        public bool IsCurrentVersionInstalled(string driverPath, string driverName);
    }
}
