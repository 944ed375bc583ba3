using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.EventFacade.Infrastructure;

public static class EventFacadeExtensions
{
    /// <summary>
    /// Publishes a message that is not a UI event on the UI thread (see IEventFacade.Publish(object));
    /// the returned task is already complete.
    /// </summary>
    public static Task PublishOnUIThreadAsync(this IEventFacade eventFacade, object message)
    {
        eventFacade.Publish(message);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The caller-info form older callers use (the publishing member and line); publishes like the
    /// form above.
    /// </summary>
    public static Task PublishOnUIThreadAsync(this IEventFacade eventFacade, object message,
        string memberName, [CallerLineNumber] int lineNumber = 0)
    {
        eventFacade.Publish(message);
        return Task.CompletedTask;
    }
}
