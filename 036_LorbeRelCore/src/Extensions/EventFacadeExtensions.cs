using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Extensions;

/// <summary>
/// <see cref="IEventFacade"/> extensions.
/// </summary>
public static class EventFacadeExtensions
{
    /// <summary>
    /// Publishes <see cref="IUiEvent"/> or <see cref="IEvent"/> event based on runtime type.
    /// </summary>
    /// <param name="eventFacade"><see cref="IEventFacade"/> instance.</param>
    /// <param name="eventType">Runtime type of event to publish.</param>
    /// <param name="token"><see cref="CancellationToken"/> instance.</param>
    /// <exception cref="ArgumentOutOfRangeException">Event type is not <see cref="IEvent"/> nor <see cref="IUiEvent"/>.</exception>
    /// <returns>Result of publish operation.</returns>
    public static Task PublishByType(this IEventFacade eventFacade, Type eventType, CancellationToken token)
    {
        // Requires a public parameterless constructor; an event type without one makes this throw
        // before any publishing happens.
        var instance = Activator.CreateInstance(eventType);

        // IEvent is matched first, so a type implementing both interfaces is published off the UI
        // thread.
        return instance switch
        {
            IEvent nonUiEvent => eventFacade.Publish(nonUiEvent, token),
            IUiEvent uiEvent => eventFacade.PublishOnUIThreadAsync(uiEvent, token),
            _ => throw new ArgumentOutOfRangeException(nameof(eventType))
        };
    }
}
