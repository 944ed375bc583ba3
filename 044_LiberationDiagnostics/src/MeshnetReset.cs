/*
 * Turns off Windows IP routing, stops the MelranexDivert10 driver and the RemoteAccess service,
 * and disables IPv4 forwarding on the main network adapter through netsh. Execute runs these steps
 * in a fixed order. Failures to stop a service are only logged, and Execute ignores the forwarding
 * step's bool result. The registry write is not guarded, so an exception there stops the remaining
 * steps.
 */
using System;
using System.Linq;
using Liberation.Diagnostics.Logging;
using Liberation.OS.Devices;
using Liberation.OS.Processing;
using Microsoft.Win32;

namespace Liberation.Diagnostics
{
    public class MeshnetReset
    {
        private readonly MainAdapterInformationProvider _mainAdapterInformationProvider;
        private const string RoutingRegistryKey = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\Tcpip\\Parameters";
        private const string RoutingRegistryValue = "IpEnableRouter";
        private const string WindowsRoutingService = "RemoteAccess";
        private const string MelranexDivertService = "MelranexDivert10";
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public MeshnetReset()
        {
            _mainAdapterInformationProvider = new MainAdapterInformationProvider();
        }

        public void Execute()
        {
            // Writes 0 as a DWORD to IpEnableRouter under the HKLM TCP/IP parameters key, and
            // writing to HKLM needs administrative rights.
            Registry.SetValue(RoutingRegistryKey, RoutingRegistryValue, 0, RegistryValueKind.DWord);
            StopDriverService(MelranexDivertService);
            StopService(WindowsRoutingService);
            DisableForwardingForMainAdapter();
        }

        private bool DisableForwardingForMainAdapter()
        {
            // SpecialFolder.System is the system directory that holds netsh.exe.
            var winDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            var mainLocalAdapterInfo = _mainAdapterInformationProvider.GetMainNetworkInterface();
            // Only the first filtered interface is used. When there is none, the step is skipped
            // and false is returned.
            var mainLocalAddress = mainLocalAdapterInfo.FilteredInterfaces.FirstOrDefault();
            if (mainLocalAddress == null)
            {
                _logger.Info("Could not disable forwarding for main network interface because it is null");
                return false;
            }
            // Double quotes are removed because the name sits between quotes in the netsh
            // argument, and a quote inside it would end the argument early.
            var interfaceName = (mainLocalAddress.Name ?? string.Empty).Replace("\"", string.Empty);
            // Tuple fields: Item1 is the executable, Item2 the arguments, Item3 the description
            // for the log, and Item4 the flag passed to Cmd as its admin argument.
            var cmd = (winDir + "\\netsh.exe",
                "interface ipv4 set interface \"" + interfaceName + "\" forwarding = disabled", "disables forwarding on main adapter", true);
            _logger.Info($"Running: {cmd.Item1} {cmd.Item2}, which {cmd.Item3}");
            var executorCmd = new ProcessStarter {TimeOut = TimeSpan.FromMinutes(1)};
            ExecutionInfo result;
            try
            {
                result = executorCmd.Cmd(cmd.Item1, cmd.Item4, cmd.Item2);
            }
            catch (TimeoutException)
            {
                _logger.Error("Timeout reached while performing meshnet reset!");
                return false;
            }

            // A null result, or any Succeeded value other than true, counts as failure.
            if (result == null || result.Succeeded != true)
            {
                _logger.Error($"Failed to execute command: \n{result?.ErrorOutput ?? string.Empty}");
                return false;
            }
            return true;
        }

        private void StopService(string serviceName)
        {
            try
            {
                System.ServiceProcess.ServiceController service =
                    System.ServiceProcess.ServiceController.GetServices()
                        .FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
                // The property pattern is false for null, so a missing service or one that is not
                // Running is left alone. Stop returns without waiting for the Stopped state.
                if (service is { Status: System.ServiceProcess.ServiceControllerStatus.Running })
                {
                    service?.Stop();
                }
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to stop {serviceName}: \n{e.Message}");
            }
        }

        private void StopDriverService(string serviceName)
        {
            try
            {
                // GetDevices lists driver services, which GetServices does not return, so the
                // divert driver is looked up here rather than in StopService.
                System.ServiceProcess.ServiceController service =
                    System.ServiceProcess.ServiceController.GetDevices()
                        .FirstOrDefault(x => x.ServiceName.Equals(serviceName, StringComparison.CurrentCultureIgnoreCase));
                if (service is { Status: System.ServiceProcess.ServiceControllerStatus.Running })
                {
                    service?.Stop();
                }
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to stop {serviceName}: \n{e.Message}");
            }
        }
    }
}
