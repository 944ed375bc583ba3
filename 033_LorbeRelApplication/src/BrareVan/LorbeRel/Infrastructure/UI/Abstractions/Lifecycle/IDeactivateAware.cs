/*
 * Implemented by a data context to run work when its view is deactivated.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IDeactivateAware
{
    Task OnDeactivate(CancellationToken ct);
}
