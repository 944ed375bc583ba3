using System;

namespace Melranex.Utils.Drivers.TapDriver
{
    public interface ITapDevices
    {
        /// <summary>
        /// True when no TAP driver is installed or the installed one is older than the bundled one.
        /// </summary>
        bool ShouldInstallLorbeRelDriver(Version bundledDriverVersion);
    }
}
