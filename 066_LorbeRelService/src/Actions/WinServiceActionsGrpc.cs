/*
 * Exposes the action store over gRPC by handing each call straight to the shared ActionsManager;
 * the async methods do their work synchronously and return already-completed tasks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.Action;

namespace LorbeRel.Service.Actions
{
    [GrpcService]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public sealed class WinServiceActionsGrpc : IActionGrpc, IGrpcService<IActionGrpc>
    {
        private readonly ActionsManager _actionsManager;

        public WinServiceActionsGrpc(ActionsManager actionsManager)
        {
            _actionsManager = actionsManager;
        }

        public async Task UpsertAction(string actionJson, Guid actionGuid)
        {
            _actionsManager.UpsertAction(actionJson, actionGuid);
        }

        public async Task<string[]> GetActions()
        {
            // ToArray turns the copied list into the array the gRPC contract returns; only the
            // JSON values go out, not their Guids.
            return _actionsManager.GetActions().ToArray();
        }

        public async Task RemoveAction(Guid actionGuid)
        {
            _actionsManager.RemoveAction(actionGuid);

            await Task.CompletedTask;
        }
    }
}
