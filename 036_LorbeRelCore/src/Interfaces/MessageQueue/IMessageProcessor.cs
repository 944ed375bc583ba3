using System.Threading.Tasks;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Ensures reliability of the event <see cref="Event"/>
/// </summary>
public interface IMessageProcessor
{
    /// <summary>
    /// Queues the event so it is delivered even if a first attempt fails.
    /// </summary>
    Task Enqueue(Event @event);
}
