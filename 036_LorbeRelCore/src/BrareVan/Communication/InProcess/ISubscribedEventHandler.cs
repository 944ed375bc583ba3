using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Handler that is not resolved per event: the instance is subscribed when the container creates
/// it and unsubscribed when its lifetime scope ends.
/// </summary>
public interface ISubscribedEventHandler<in T>
{
    Task Handle(T @event, CancellationToken cancellationToken);
}
