/*
 * Gets, saves and deletes the meshnet machine UUID, with retrieval and saving chosen by
 * MeshnetMachineUuidVersion.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetMachineUuidProvider
{
    Task<string> GetMachineUuid(MeshnetMachineUuidVersion version);
    void DeleteUuid();
    void SaveMachineUuid(MeshnetMachineUuidVersion version);
    Task<string> GetSavedUniqueMachineIdentifier();
}
