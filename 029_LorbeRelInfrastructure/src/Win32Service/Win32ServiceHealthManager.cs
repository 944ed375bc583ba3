/*
 * Manages a Windows service through an injected status provider and PID monitor, starting,
 * stopping, installing or restarting it by launching the service executable elevated with a
 * one-word argument. Each public method first checks the current state, then calls a private
 * helper that runs the executable once and throws if it exits nonzero. CallServiceExecutable
 * records in _lastStartingFailed whether the latest launch succeeded, and SilentStartAvailable
 * reads that flag together with the administrator check. The executable path is read once, in the
 * constructor.
 */
namespace LorbeRel.Infrastructure.Win32Service
{
#nullable enable

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Security.Principal;
    using System.ServiceProcess;
    using System.Threading.Tasks;
    using BrareVan.LorbeRel.Infrastructure.States.Processes;
    using LorbeRel.Core.Contracts.Models.Resiliency;
    using LorbeRel.Core.Errors;
    using LorbeRel.Core.Interfaces.Resiliency;

    public sealed class Win32ServiceHealthManager : IServiceController
    {
        private const string VpnServiceName = "lorberel-service";
        private readonly string _serviceExePath;
        private readonly IServiceInformationProvider _serviceInformationProvider;
        private readonly IPidStateMonitoring _pidStateMonitoring;
        /// <summary>
        /// Starts false, is set true before every launch and is cleared only when the executable
        /// exits with code 0, so a refused, null or timed-out launch leaves it true.
        /// </summary>
        private bool _lastStartingFailed;

        public Win32ServiceHealthManager(IServiceInformationProvider serviceInformationProvider, IPidStateMonitoring pidStateMonitoring)
        {
            _serviceInformationProvider = serviceInformationProvider;
            _pidStateMonitoring = pidStateMonitoring;
            _serviceExePath = _serviceInformationProvider.GetServiceExePath();
        }

        /// <summary>
        /// True only when the process runs as administrator and no executable call has failed since
        /// the last successful one.
        /// </summary>
        public bool SilentStartAvailable()
            => !_lastStartingFailed && HasAdministratorRights();

        public bool HasAdministratorRights()
        {
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public ServiceStatus GetServiceStatus()
            => _serviceInformationProvider.GetServiceStatus(VpnServiceName);

        public void StartService()
        {
            if (IsServiceRunning())
            {
                return;
            }

            // An installed service that is not running gets "start"; a missing one gets "install".
            if (!IsServiceInstalled())
            {
                Install();
            }
            else
            {
                Start();
            }
        }

        public void StopService()
        {
            if (!IsServiceRunning())
            {
                return;
            }

            if (!CallServiceExecutable("stop"))
            {
                throw new LorbeRelCoreException("Failed to stop service");
            }
        }

        /// <summary>
        /// Unlike StartService, this does not check whether the service is running first.
        /// </summary>
        public void RestartService()
        {
            if (!IsServiceInstalled())
            {
                Install();
            }
            else
            {
                Restart();
            }
        }

        public async Task<bool> WaitForServiceStatus(ServiceControllerStatus status, TimeSpan timeout)
        {
            using var serviceController = new ServiceController(VpnServiceName);
            // WaitForStatus blocks, so it runs on the thread pool; it throws
            // System.ServiceProcess.TimeoutException if the status is not reached within the
            // timeout.
            await Task.Run(() => serviceController.WaitForStatus(status, timeout))
                .ConfigureAwait(false);
            // The result compares against Running regardless of the status that was awaited.
            return GetServiceStatus() == ServiceStatus.Running;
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

        private void Restart()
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
                // Assume failure until an exit code is read, so every early exit or exception
                // leaves the flag set.
                _lastStartingFailed = true;

                // UseShellExecute with the "runas" verb asks Windows to elevate the process; if
                // the user declines the prompt, a Win32Exception is raised and wrapped below.
                var process = Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    Arguments = args,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = _serviceExePath
                });

                if (process is null)
                {
                    return false;
                }

                // Waits up to 20 s (20000 ms); a timeout throws instead of returning false.
                if (!process.WaitForExit((int)TimeSpan.FromSeconds(20).TotalMilliseconds))
                {
                    throw new LorbeRelCoreException($"Failed to wait for service to run '{args}'");
                }

                var exitCode = process.ExitCode;
                _lastStartingFailed = exitCode != 0;

                return exitCode == 0;
            }
            catch (Win32Exception exception)
            {
                throw new LorbeRelCoreException("Failed to call service", exception);
            }
        }

        private bool IsServiceInstalled()
        {
            return _serviceInformationProvider.IsServiceInstalled(VpnServiceName);
        }

        private bool IsServiceRunning()
        {
            // Both the PID monitor for "svc" and the provider must report running; if either says
            // no, StartService will launch the executable again.
            return _pidStateMonitoring.IsAppRunning("svc")
                   && _serviceInformationProvider.IsServiceRunning(VpnServiceName);
        }
    }
}
