/*
 * Asynchronous repository for Event records. It writes single events and reads them in several
 * ways: the latest of a type, one or all for a session id, or a connection flow for a session. It
 * can also list unprocessed events and notifications and clear the unprocessed ones.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;
public interface IEventStoreRepository
{
    Task Store(Event theEvent);

    Task<IEnumerable<T>> GetAll<T>(Guid sessionId)
        where T : Event;

    Task<T> Get<T>()
        where T : Event;

    Task<T> Get<T>(Guid sessionId)
        where T : Event;

    Task<T> GetConnectionFlow<T>(Guid sessionId)
        where T : Event;

    Task ClearUnprocessedEvents();

    Task<IEvent[]> GetUnprocessedNotifications();

    Task<Event[]> GetUnprocessedEvents();
}
