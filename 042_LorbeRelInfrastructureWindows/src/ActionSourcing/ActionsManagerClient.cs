using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.ServiceProxy.Action;

namespace LorbeRel.Infrastructure.Windows.ActionSourcing
{
    /// <summary>
    /// The service's stored actions, reached over the service's IActionGrpc pipe found by discovery.
    /// With no service pipe found, nothing is stored and no actions are read.
    /// </summary>
    public class ActionsManagerClient : IActionsManagerClient
    {
        private readonly PipeCaller<IActionGrpc> _client;

        public ActionsManagerClient(IPipeDiscovery pipeDiscovery)
        {
            _client = pipeDiscovery.GetCaller<IActionGrpc>();
        }

        public Task UpsertAction(string actionJson, Guid actionGuid)
        {
            return _client.InvokeFirst(c => c.UpsertAction(actionJson, actionGuid));
        }

        public Task<string[]> GetActions()
        {
            return _client.InvokeFirstOrDefault(c => c.GetActions(), Array.Empty<string>());
        }

        public Task RemoveAction(Guid actionGuid)
        {
            return _client.InvokeFirst(c => c.RemoveAction(actionGuid));
        }
    }
}
