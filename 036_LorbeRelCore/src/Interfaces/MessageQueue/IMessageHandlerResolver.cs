using System.Collections.Generic;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Implementation resolves handlers for the passed event
/// </summary>
public interface IMessageHandlerResolver
{
    /// <summary>
    /// Returns handlers as object, so callers must cast them to the handler type they expect.
    /// </summary>
    IEnumerable<object> Resolve(Event @event);
}
