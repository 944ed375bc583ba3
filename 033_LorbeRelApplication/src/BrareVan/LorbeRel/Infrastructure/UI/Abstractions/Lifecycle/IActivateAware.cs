/*
 * Implemented by a view's data context to run work when that view is activated.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IActivateAware
{
    Task OnActivate(CancellationToken ct);
}
