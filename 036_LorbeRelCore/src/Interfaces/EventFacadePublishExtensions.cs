using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces;

public static class EventFacadePublishExtensions
{
    /// <summary>
    /// Publishes a new T (a payload-less event) through the in-process facade; the task completes
    /// when its handlers have run.
    /// </summary>
    public static Task Publish<T>(this IEventFacade eventFacade) where T : BrareVan.Communication.InProcess.IBaseEvent, new()
    {
        return ((BrareVan.Communication.InProcess.IEventFacade)eventFacade).Publish(new T());
    }

    /// <summary>
    /// Publishes a new T (a payload-less event); the task completes when its handlers have run.
    /// </summary>
    public static Task PublishAsync<T>(this IEventFacade eventFacade) where T : BrareVan.Communication.InProcess.IBaseEvent, new()
    {
        return ((BrareVan.Communication.InProcess.IEventFacade)eventFacade).PublishAsync(new T());
    }

    /// <summary>
    /// Publishes a new T (a payload-less event) with its handlers run on the UI thread.
    /// </summary>
    public static Task PublishOnUIThreadAsync<T>(this IEventFacade eventFacade) where T : BrareVan.Communication.InProcess.IBaseEvent, new()
    {
        return eventFacade.PublishOnUIThreadAsync(new T());
    }
}
