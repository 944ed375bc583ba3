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
}
