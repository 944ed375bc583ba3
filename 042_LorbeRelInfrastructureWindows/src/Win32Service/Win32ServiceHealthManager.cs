/*
 * Checks, installs, starts and restarts a Windows service by running its executable with the
 * argument install, start or restart. Service state comes from the injected
 * IServiceInformationProvider, queried by the configured service name. Each run of the executable
 * sets a failure flag that stays set unless the process exits with code 0. SilentStartAvailable
 * combines that flag with whether the current user is an administrator.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Models.Resiliency;

namespace LorbeRel.Infrastructure.Windows.Win32Service
{
    public sealed class Win32ServiceHealthManager : IServiceController
    {
        private readonly string _serviceExePath;
        private readonly IServiceInformationProvider _serviceInformationProvider;
        private readonly string _vpnServiceName;

        /// <summary>
        /// True from the start of each executable run until it exits with 0. A null process, a
        /// timeout or a launch error all leave it true.
        /// </summary>
        private bool _lastStartingFailed;

        public Win32ServiceHealthManager(string serviceExePath, string vpnServiceName, IServiceInformationProvider serviceInformationProvider)
        {
            _serviceExePath = serviceExePath;
            _vpnServiceName = vpnServiceName;
            _serviceInformationProvider = serviceInformationProvider;
        }

        public bool SilentStartAvailable()
        {
            // Example: an administrator after a failed install gets false, and gets true again
            // once a later run exits with 0.
            return !_lastStartingFailed && HasAdministratorRight();
        }

        public ServiceStatus GetServiceStatus()
        {
            return _serviceInformationProvider.GetServiceStatus(_vpnServiceName);
        }

        public void StartService()
        {
            // Already running: nothing happens. Not installed: only install runs, and start is not
            // called after it. Otherwise the start command runs.
            if (_serviceInformationProvider.IsServiceRunning(_vpnServiceName))
            {
                return;
            }

            if (!_serviceInformationProvider.IsServiceInstalled(_vpnServiceName))
            {
                Install();
                return;
            }

            Start();
        }

        public void RestartService()
        {
            // Unlike StartService there is no running check, so an installed service is always
            // restarted.
            if (!_serviceInformationProvider.IsServiceInstalled(_vpnServiceName))
            {
                Install();
                return;
            }

            Restart();
        }

        private bool HasAdministratorRight()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void Install()
        {
            if (!CallServiceExecutable("install"))
            {
                throw new LorbeRelCoreException("Failed to install service");
            }
        }

        private void Start()
        {
            if (!CallServiceExecutable("start"))
            {
                throw new LorbeRelCoreException("Failed to start service");
            }
        }

        public void Restart()
        {
            if (!CallServiceExecutable("restart"))
            {
                throw new LorbeRelCoreException("Failed to start service");
            }
        }

        private bool CallServiceExecutable(string args)
        {
            try
            {
                // Set before launching, so any early return or exception below counts as a
                // failure.
                _lastStartingFailed = true;
                var info = new ProcessStartInfo
                {
                    Verb = "runas",
                    Arguments = args,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = _serviceExePath
                };
                var proc = Process.Start(info);

                if (proc is null)
                {
                    return false;
                }

                // Waits up to 20000 ms, that is 20 seconds. If the process has not exited by then
                // this throws, leaving _lastStartingFailed true.
                if (!proc.WaitForExit(20000))
                {
                    throw new LorbeRelCoreException("Failed to wait for service to install");
                }

                var result = proc.ExitCode;
                _lastStartingFailed = result != 0;
                return result == 0;
            }
            catch (Win32Exception e)
            {
                // A Win32Exception from starting the process is rethrown as LorbeRelCoreException
                // with the original as its inner exception.
                throw new LorbeRelCoreException("Failed to call service", e);
            }
        }
    }
}
