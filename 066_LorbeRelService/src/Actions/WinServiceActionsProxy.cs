/*
 * Exposes action storage as a WCF service by passing each call straight to the shared
 * ActionsManager. Every operation runs synchronously and then returns an already-finished task.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using LorbeRel.Service.Application;
using LorbeRel.ServiceProxy.Action;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Actions
{
    /// <summary>
    /// One proxy instance serves every client, and WCF admits only one call at a time, so
    /// ActionsManager is not entered concurrently through this proxy.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class WinServiceActionsProxy : ServiceErrorHandler, IActionProxy
    {
        private readonly ActionsManager _actionsManager;
        public WinServiceActionsProxy(ActionsManager actionsManager, ICrashReporting crashReporting)
            : base(crashReporting)
        {
            _actionsManager = actionsManager;
        }

        /// <summary>
        /// An exception from the manager is thrown by this call itself rather than stored in the
        /// returned task.
        /// </summary>
        public Task UpsertAction(string actionJson, Guid actionGuid)
        {
            _actionsManager.UpsertAction(actionJson, actionGuid);
            return Task.CompletedTask;
        }

        public Task<string[]> GetActions()
        {
            // ToArray materializes the sequence before it is wrapped, so callers receive a fixed
            // array.
            return Task.FromResult(_actionsManager.GetActions().ToArray());
        }

        public Task RemoveAction(Guid actionGuid)
        {
            _actionsManager.RemoveAction(actionGuid);
            return Task.CompletedTask;
        }
    }
}
