using Vanara.PInvoke;

namespace Melranex.Utils.Drivers
{
    public interface IDriverInstaller
    {
        /// <summary>
        /// Registers a driver service from the given settings.
        /// </summary>
        void Install(DriverServiceConfig driverServiceConfig);

        void Uninstall(string serviceName);

        bool IsInstalled(string serviceName);

        bool InstallUsingNetcfg(string args, string workingDirectory);

        /// <summary>
        /// Adds a driver package from its INF file; install also installs it on matching devices.
        /// </summary>
        DriverInstallationResult InstallDriverFromInf(string infPath, bool install);
    }
}
