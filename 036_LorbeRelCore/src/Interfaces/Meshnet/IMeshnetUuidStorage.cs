/*
 * Synchronous store for a single machine UUID string: read, save, delete.
 */
namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetUuidStorage
{
    string GetMachineUuid();
    void Save(string uuid);
    void DeleteUuid();
}
