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
}
