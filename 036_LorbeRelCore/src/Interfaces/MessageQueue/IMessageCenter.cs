using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Enqueues event in persistence queue and runs <see cref="IMessageRetryProcessor.Process"/>
/// </summary>
public interface IMessageCenter
{
    /// <summary>
    /// Enqueues the event in the persistent queue and then runs the retry processor.
    /// </summary>
    Task PublishToMessageCenter<TEventBase>(TEventBase eventItem) where TEventBase : Event;

    /// <summary>
    /// connectionSessionId defaults to Guid.Empty when omitted.
    /// </summary>
    Task PublishToMessageCenter<TEventBase>(TEventBase eventItem, Guid sessionId, Guid connectionSessionId = default) where TEventBase : Event;
}
