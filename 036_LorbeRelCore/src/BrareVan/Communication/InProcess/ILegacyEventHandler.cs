using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Handler for an event of the legacy connection flow; same shape as IEventHandler.
/// </summary>
public interface ILegacyEventHandler<in T>
{
    Task Handle(T @event, CancellationToken cancellationToken);
}
