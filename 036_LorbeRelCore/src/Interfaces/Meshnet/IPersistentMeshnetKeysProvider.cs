/*
 * Provides the public mesh key, versioned machine identifiers, key generation and a settable
 * LocalIdentifier; saving the identifier is asynchronous here, unlike in
 * IMeshnetMachineUuidProvider.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IPersistentMeshnetKeysProvider
{
    Task<string> GetPublicMeshKey();
    Task<string> GetUniqueMachineIdentifier(MeshnetMachineUuidVersion version);
    string LocalIdentifier { get; set; }
    Task SaveMachineUuid(MeshnetMachineUuidVersion version);
    Task<string> GetSavedUniqueMachineIdentifier();
    Task<string> GenerateKeys();
}
