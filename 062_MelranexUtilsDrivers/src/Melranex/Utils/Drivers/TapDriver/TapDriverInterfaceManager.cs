/*
 * Runs tapctl.exe through TapCtl for adapters with the hardware id root\taplorberel. Listing gives
 * GUID-to-name pairs, and creating adds an adapter without passing a name.
 */
using System.Collections.Generic;

namespace Melranex.Utils.Drivers.TapDriver
{
    /// <summary>
    /// Lists and creates the TAP driver's adapters through tapctl.exe.
    /// </summary>
    public class TapDriverInterfaceManager : ITapDriverInterfaceManager
    {
        public const string HardwareId = @"root\taplorberel";

        public Dictionary<string, string> GetTapInterfacesList(string tapctlPath)
        {
            return TapCtl.List(tapctlPath, HardwareId);
        }

        public TapCtlRunResult CreateTapInterface(string tapctlPath)
        {
            return TapCtl.Run(tapctlPath, $"create --hwid \"{HardwareId}\"");
        }
    }
}
