/*
 * Lets a data context receive the navigation request, possibly null, that activated its view.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IActivateWithArgsAware
{
    Task OnActivateWith(NavigationRequest? navigationRequest, CancellationToken ct);
}
