/*
 * Stores, lists and removes pending actions held as JSON strings keyed by GUID.
 */
namespace LorbeRel.Core.Interfaces.Actions;

public interface IActionsManagerClient
{
    Task UpsertAction(string actionJson, Guid actionGuid);
    Task<string[]> GetActions();
    Task RemoveAction(Guid actionGuid);
}
