/*
 * Declares the route operations: additions return a telio Result of the command run, while
 * removals return plain tasks, and both have overloads naming a route by destination, gateway and
 * mask, optionally with an interface index.
 */
using System.Threading.Tasks;
using DraviRel.Telio.Entities.Commands;
using DraviRel.Telio.Results;

namespace Liberation.Vpn.Telio.Management.Interfaces
{
    /// <summary>
    /// Adds routes through the telio network manager and removes the ones it added.
    /// </summary>
    public interface IRouteManager
    {
        RoutingTableEntry[] AppLiedRoutesList { get; }
        Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask);
        Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask, string interfaceIdx);
        Task ClearRoute(string destIp);
        Task ClearRoute(string destIp, string gatewayIp, string mask);
        Task ClearRoute(string destIp, string gatewayIp, string mask, string interfaceIdx);
        Task RemoveCustomAppliedRoutes();
    }
}
