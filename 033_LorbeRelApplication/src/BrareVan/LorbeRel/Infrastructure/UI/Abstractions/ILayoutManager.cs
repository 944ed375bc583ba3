using System.Collections.Generic;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

/// <summary>
/// Gives modules the zones of the shell layout.
/// </summary>
public interface ILayoutManager
{
    IEnumerable<IZone> Zones { get; }
}
