/*
 * Stores, lists and removes typed retry actions, removing them by GUID.
 */
using LorbeRel.Core.Models.MessageQueue;

namespace LorbeRel.Core.Interfaces.Actions;

public interface IActionsStoreRepository
{
    Task UpsertAction(ActionToRetry action);
    Task<ActionToRetry[]> GetActions();
    Task RemoveAction(Guid actionGuid);
}
