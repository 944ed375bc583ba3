using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// A subscribed handler (see <see cref="ISubscribedEventHandler{T}"/>) that runs on the UI
/// synchronization context.
/// </summary>
public interface ISubscribedUiEventHandler<in T>
{
    Task Handle(T @event, CancellationToken cancellationToken);
}
