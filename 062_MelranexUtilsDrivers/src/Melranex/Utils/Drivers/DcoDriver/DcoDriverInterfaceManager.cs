/*
 * Runs tapctl.exe through TapCtl for adapters with the hardware id ovpn-dco: listing gives
 * GUID-to-name pairs, creating names the new adapter after AdapterName, and deleting takes an
 * adapter name.
 */
using System.Collections.Generic;
using Melranex.Utils.Drivers.TapDriver;

namespace Melranex.Utils.Drivers.DcoDriver
{
    /// <summary>
    /// Lists, creates and deletes the DCO driver's adapters through tapctl.exe.
    /// </summary>
    public class DcoDriverInterfaceManager : IDcoDriverInterfaceManager
    {
        public const string HardwareId = "ovpn-dco";

        public string AdapterName => "LorbeRel DCO";

        public Dictionary<string, string> GetDcoInterfacesList(string tapctlPath)
        {
            return TapCtl.List(tapctlPath, HardwareId);
        }

        public TapCtlRunResult CreateDcoInterface(string tapctlPath)
        {
            return TapCtl.Run(tapctlPath, $"create --hwid \"{HardwareId}\" --name \"{AdapterName}\"");
        }

        public TapCtlRunResult DeleteInterface(string tapctlPath, string interfaceName)
        {
            // The name is quoted so a name with a space, such as "LorbeRel DCO", stays one
            // argument.
            return TapCtl.Run(tapctlPath, $"delete \"{interfaceName}\"");
        }
    }
}
