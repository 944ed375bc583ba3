using System.Collections.Generic;
using Melranex.Utils.Drivers.TapDriver;

namespace Melranex.Utils.Drivers.DcoDriver
{
    public interface IDcoDriverInterfaceManager
    {
        /// <summary>
        /// The name the DCO adapter is created with.
        /// </summary>
        string AdapterName { get; }

        /// <summary>
        /// Adapters of the DCO driver, interface GUID to adapter name.
        /// </summary>
        Dictionary<string, string> GetDcoInterfacesList(string tapctlPath);

        TapCtlRunResult CreateDcoInterface(string tapctlPath);

        TapCtlRunResult DeleteInterface(string tapctlPath, string interfaceName);
    }
}
