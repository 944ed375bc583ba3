using System;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Core.Interfaces.Events;

/// <summary>
/// Provides session id for events.
/// </summary>
public interface IEventSessionIdProvider
{
    /// <summary>
    /// After a reset, GetEventSessionId for that source gives a new id.
    /// </summary>
    void ResetSessionIdSource(EventSessionIdSource eventSessionIdSource);

    Guid GetEventSessionId(EventSessionIdSource eventSessionIdSource);
}
