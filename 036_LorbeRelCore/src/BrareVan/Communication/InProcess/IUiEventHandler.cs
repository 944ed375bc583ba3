using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Handler resolved from the container like <see cref="IEventHandler{T}"/>, but run on the
/// synchronization context the messaging configuration gives (the UI thread).
/// </summary>
public interface IUiEventHandler<in T>
{
    Task Handle(T @event, CancellationToken cancellationToken);
}
