/*
 * Reports, as one line, whether the Windows service named RemoteAccess is currently running.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.OS.Win32Services;

namespace Liberation.Diagnostics.Diagnostics
{
    public class MeshnetDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return GetMeshnetInfo();
        }
        
        private IEnumerable<string> GetMeshnetInfo()
        { 
            var win32ServiceManager = new Win32ServiceManager("RemoteAccess");
            // 'Disabled' is written whenever the service is not running, so a stopped but
            // startable service is reported the same way.
            if (win32ServiceManager.IsServiceRunning())
            {
                yield return "RemoteAccess service = Enabled";
            }
            else
            {
                yield return "RemoteAccess service = Disabled";
            }
        }
    }
}
