/*
 * Two meshnet contracts: one accepts an updated array of endpoints, the other asynchronously
 * supplies the public mesh key and machine identifier.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet
{
    public interface IMeshnetEndpointsHandler
    {
        Task UpdateEndpoints(string[] e);
    }

    public interface IMeshnetKeysProvider
    {
        Task<string> GetPublicMeshKey();
        Task<string> GetUniqueMachineIdentifier();
        string LocalIdentifier { get; set; }
    }
}
