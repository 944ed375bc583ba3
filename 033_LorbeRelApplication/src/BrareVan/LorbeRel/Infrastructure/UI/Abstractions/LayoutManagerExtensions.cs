using System.Linq;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public static class LayoutManagerExtensions
{
    /// <summary>
    /// The first zone of the given kind; throws when the layout has none.
    /// </summary>
    public static T GetZone<T>(this ILayoutManager layoutManager)
        where T : IZone
        => layoutManager.Zones.OfType<T>().First();

    public static IMainZone GetMainZone(this ILayoutManager layoutManager) => layoutManager.GetZone<IMainZone>();
}
