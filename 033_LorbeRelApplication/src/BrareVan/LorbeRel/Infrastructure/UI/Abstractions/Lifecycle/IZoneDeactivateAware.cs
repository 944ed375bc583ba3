using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

/// <summary>
/// A main-screen tab told when its zone is deactivated.
/// </summary>
public interface IZoneDeactivateAware
{
    Task OnZoneDeactivate(CancellationToken ct);
}
