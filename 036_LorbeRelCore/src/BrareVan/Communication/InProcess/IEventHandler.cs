using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Handler resolved from the container for every published event of type T; it runs on the
/// publishing thread.
/// </summary>
public interface IEventHandler<in T>
{
    Task Handle(T @event, CancellationToken cancellationToken);
}
