using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

/// <summary>
/// A main-screen tab told when its zone is activated.
/// </summary>
public interface IZoneActivateAware
{
    Task OnZoneActivate(CancellationToken ct);
}
