/*
 * Saves events asynchronously: Save accepts Event subtypes, while SaveMediatorEvent accepts any
 * IEvent.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;
public interface IEventStore
{
    Task Save<T>(T @event)
        where T : Event;

    Task SaveMediatorEvent<T>(T @event) where T : IEvent;
}
