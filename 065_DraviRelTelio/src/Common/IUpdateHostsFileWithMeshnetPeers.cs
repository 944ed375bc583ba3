using System.Collections.Generic;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Common
{
    /// <summary>
    /// Contract for writing meshnet peer entries into the Windows hosts file and removing them
    /// again. RemoveAllMeshRules takes no arguments, so it removes all mesh rules at once rather
    /// than single peers.
    /// </summary>
    public interface IUpdateHostsFileWithMeshnetPeers
    {
        /// <summary>
        /// Adds meshnet peer rules to the Hosts file.
        /// </summary>
        /// <param name="meshPeers">The mesh peers to add.</param>
        /// <returns>Result indicating the outcome of updating the Hosts file.</returns>
        Result<bool> AddRulesToHostFile(Dictionary<string, string> meshPeers);

        /// <summary>
        /// Removes the mesh peer rules previously set up.
        /// </summary>
        /// <returns>Result indicating the outcome of updating the Hosts file.</returns>
        Result<bool> RemoveAllMeshRules();
    }
}
