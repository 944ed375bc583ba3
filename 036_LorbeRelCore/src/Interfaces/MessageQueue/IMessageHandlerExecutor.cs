/*
 * Runs the handlers for an event and returns a sequence of HandlerResult, and re-runs one
 * ActionToRetry, yielding a single HandlerResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Executes all message handlers
/// </summary>
public interface IMessageHandlerExecutor
{
    Task<IEnumerable<HandlerResult>> Execute(Event @event);

    Task<HandlerResult> ExecuteRetry(ActionToRetry action);
}
