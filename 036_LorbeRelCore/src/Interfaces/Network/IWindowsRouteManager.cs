/*
 * Queries Meshnet routes, either as a yes/no or as a RoutesApplied value.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.Network;

public interface IWindowsRouteManager
{
    Task<bool> IsRouteSetForMeshnet();
    Task<RoutesApplied> GetAddedRoutesForMeshnet();
}
