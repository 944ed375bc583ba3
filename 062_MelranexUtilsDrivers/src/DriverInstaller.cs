/*
 * Deletes a Windows service through the Service Control Manager and runs netcfg.exe as a hidden
 * child process. Uninstall opens the manager and then the named service, both with full access,
 * and turns Win32 failures into exceptions. InstallUsingNetcfg reports success only when netcfg
 * exits with code 0 within the time limit.
 */
using System;
using System.Diagnostics;
using Vanara.PInvoke;

namespace Melranex.Utils.Drivers
{
    public partial class DriverInstaller : IDriverInstaller
    {
        /// <summary>
        /// Thirty seconds; if netcfg is still running then, InstallUsingNetcfg returns false and
        /// does not kill the process.
        /// </summary>
        private const int InstallProcessWaitingPeriodInMilliseconds = 30000;
        /// <summary>
        /// Built from the system directory, so netcfg.exe is not looked up through PATH.
        /// </summary>
        private readonly string _netcfgPath = Environment.SystemDirectory + "\\netcfg.exe";

        /// <summary>
        /// Full manager access usually needs an elevated process; the caller disposes the returned
        /// handle.
        /// </summary>
        private static AdvApi32.SafeSC_HANDLE GetServiceManager()
        {
            return AdvApi32.OpenSCManager(null, null, AdvApi32.ScManagerAccessTypes.SC_MANAGER_ALL_ACCESS);
        }

        public void Uninstall(string serviceName)
        {
            using (var scm = GetServiceManager())
            using (var service = AdvApi32.OpenService(scm, serviceName, AdvApi32.ServiceAccessTypes.SERVICE_ALL_ACCESS))
            {
                // A successful call only marks the service for deletion; Windows removes it once
                // all open handles are closed.
                if (!AdvApi32.DeleteService(service))
                {
                    Win32Error.ThrowLastError();
                }
            }

            // Runs after both handles are disposed; a delete failure is raised inside the block
            // above, and any other error still set surfaces here as an exception.
            Win32Error.ThrowLastError();
        }

        public bool InstallUsingNetcfg(string args, string workingDirectory)
        {
            using (var p = new Process())
            {
                ProcessStartInfo si = new ProcessStartInfo()
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = _netcfgPath,
                    Arguments = args,
                    WorkingDirectory = workingDirectory,
                    CreateNoWindow = true,
                    UseShellExecute = false
                };

                p.StartInfo = si;
                p.Start();

                // Disposing the Process only releases its handle, so a timed-out netcfg keeps
                // running.
                if (!p.WaitForExit(InstallProcessWaitingPeriodInMilliseconds))
                {
                    return false;
                }

                return p.ExitCode == 0;
            }
        }
    }
}
