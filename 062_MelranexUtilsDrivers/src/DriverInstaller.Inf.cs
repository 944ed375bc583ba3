using System;
using System.Diagnostics;

namespace Melranex.Utils.Drivers
{
    public partial class DriverInstaller
    {
        private readonly string _pnputilPath = Environment.SystemDirectory + "\\pnputil.exe";

        /// <summary>
        /// Adds the driver package to the driver store with pnputil and, when install is set,
        /// installs it on matching devices. Waits as long as netcfg runs are allowed to.
        /// </summary>
        public DriverInstallationResult InstallDriverFromInf(string infPath, bool install)
        {
            using (var p = new Process())
            {
                p.StartInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = _pnputilPath,
                    Arguments = $"/add-driver \"{infPath}\"" + (install ? " /install" : string.Empty),
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                p.Start();
                if (!p.WaitForExit(InstallProcessWaitingPeriodInMilliseconds))
                {
                    // WAIT_TIMEOUT, so a run that did not finish is never read as success.
                    return new DriverInstallationResult(258);
                }

                return new DriverInstallationResult(unchecked((uint)p.ExitCode));
            }
        }
    }
}
