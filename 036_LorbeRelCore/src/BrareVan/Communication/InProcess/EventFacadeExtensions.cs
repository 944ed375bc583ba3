namespace BrareVan.Communication.InProcess;

public static class EventFacadeExtensions
{
    /// <summary>
    /// Publishes a new T without waiting for its handlers.
    /// </summary>
    public static void PublishAndForget<T>(this IEventFacade eventFacade) where T : IBaseEvent, new()
    {
        eventFacade.PublishAndForget(new T());
    }

    /// <summary>
    /// Publishes a new T; the task completes when its handlers have run.
    /// </summary>
    public static System.Threading.Tasks.Task Publish<T>(this IEventFacade eventFacade) where T : IBaseEvent, new()
    {
        return eventFacade.Publish(new T());
    }

    /// <summary>
    /// Publishes a new T; the task completes when its handlers have run.
    /// </summary>
    public static System.Threading.Tasks.Task PublishAsync<T>(this IEventFacade eventFacade) where T : IBaseEvent, new()
    {
        return eventFacade.PublishAsync(new T());
    }
}
