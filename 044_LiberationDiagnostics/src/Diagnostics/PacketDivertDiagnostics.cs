/*
 * Reports two lines about the NDivert kernel driver: whether its .sys file exists at a fixed path
 * under System32\drivers, and the status of its driver service.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class PacketDivertDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return GetDriverInfo();
        }

        private string GetServiceStatus()
        {
            // GetDevices lists only driver services, and the name comparison ignores case. A
            // missing service gives 'Not found' instead of a status.
            var serviceController = ServiceController.GetDevices().FirstOrDefault(s => s.ServiceName.Equals("NDivert", System.StringComparison.CurrentCultureIgnoreCase));
            if (serviceController != null)
            {
                return serviceController.Status.ToString();
            }

            return "Not found";
        }

        private bool DriverInstalled()
        {
            return File.Exists(@"C:\Windows\System32\drivers\NDivert.sys");

        }

        private IEnumerable<string> GetDriverInfo()
        {
            yield return $"Driver installed: {DriverInstalled()}";
            yield return $"Driver service status: {GetServiceStatus()}";
        }
    }
}
