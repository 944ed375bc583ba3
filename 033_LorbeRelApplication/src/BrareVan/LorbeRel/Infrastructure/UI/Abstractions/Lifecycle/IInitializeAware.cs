/*
 * Implemented by a data context to run work when its view is initialized.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IInitializeAware
{
    Task OnInitialize(CancellationToken ct);
}
