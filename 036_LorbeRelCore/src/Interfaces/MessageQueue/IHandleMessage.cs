/*
 * Handles one Event subtype; the contravariant in parameter lets a handler of a base event serve
 * derived events.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.MessageQueue;

/// <summary>
/// Message handler
/// </summary>
public interface IHandleMessage<in T> where T : Event
{
    Task Handle(T message);
}
