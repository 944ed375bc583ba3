/*
 * Asynchronous contract for adding or replacing, listing and removing actions; each action is
 * stored as JSON text and keyed by a Guid.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Action
{
    public interface IActionGrpc
    {
        Task UpsertAction(string actionJson, Guid actionGuid);

        Task<string[]> GetActions();

        Task RemoveAction(Guid actionGuid);
    }
}
