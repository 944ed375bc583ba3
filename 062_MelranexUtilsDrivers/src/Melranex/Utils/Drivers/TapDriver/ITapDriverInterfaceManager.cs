using System.Collections.Generic;

namespace Melranex.Utils.Drivers.TapDriver
{
    public interface ITapDriverInterfaceManager
    {
        /// <summary>
        /// Adapters of the TAP driver, interface GUID to adapter name.
        /// </summary>
        Dictionary<string, string> GetTapInterfacesList(string tapctlPath);

        TapCtlRunResult CreateTapInterface(string tapctlPath);
    }
}
