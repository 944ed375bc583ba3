/*
 * Applies and removes network routes through a lazily resolved network manager and keeps its own
 * record of the routes it added successfully, so they can be removed together later. SetRoute
 * records an entry only when the call reports success, the ClearRoute overloads drop matching
 * records after their call completes, and RemoveCustomAppliedRoutes clears every recorded route
 * and then empties the record.
 */
using Liberation.Vpn.Telio.Management.Interfaces;
using DraviRel.Telio.Entities.Commands;
using DraviRel.Telio.Results;
using DraviRel.Telio.Common;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Liberation.Vpn.Telio.Management
{
    public class RouteManager : IRouteManager
    {
        /// <summary>
        /// The manager task is taken from the telio base on the first access of Value, and every
        /// later call awaits that same task.
        /// </summary>
        public Lazy<Task<INetworkManagement>> NetworkManagement { get; set; }
        /// <summary>
        /// RoutingTableEntry does not override equality, so this set compares entries by reference,
        /// and setting the same route twice keeps two entries.
        /// </summary>
        private readonly HashSet<RoutingTableEntry> _appliedRoutesList;

        public RouteManager(ITelioBase telioBase)
        {
            _appliedRoutesList = new HashSet<RoutingTableEntry>();
            NetworkManagement = new Lazy<Task<INetworkManagement>>(() => telioBase.TelioNetworkManager);
        }

        public RoutingTableEntry[] AppLiedRoutesList
        {
            // Returns a copy, so callers cannot change the record through it.
            get => _appliedRoutesList.ToArray();
        }

        public async Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask)
        {
            var result = await (await NetworkManagement.Value).SetRoute(destIp, gatewayIp, mask);
           
            if (result.IsSuccess)
                _appliedRoutesList.Add(new RoutingTableEntry() { DestIp = destIp, GatewayIp = gatewayIp, NetMask = mask });
            
            return result;
        }

        public async Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask, string interfaceIdx)
        {
            var result = await (await NetworkManagement.Value).SetRoute(destIp, gatewayIp, mask, interfaceIdx);
            
            if (result.IsSuccess)
                _appliedRoutesList.Add(new RoutingTableEntry()
                {
                    DestIp = destIp,
                    GatewayIp = gatewayIp,
                    NetMask = mask,
                    InterfaceIdx = interfaceIdx
                });
            
            return result;
        }

        public async Task ClearRoute(string destIp)
        {
            await (await NetworkManagement.Value).ClearRoute(destIp);
            // The record is updated after the call completes, whatever the call reports, since its
            // outcome is not checked here. Every entry with this destination is dropped, whatever
            // its gateway, mask or interface.
            _appliedRoutesList.RemoveWhere(x => x.DestIp.Equals(destIp));
        }

        public async Task ClearRoute(string destIp, string gatewayIp, string mask)
        {
            await (await NetworkManagement.Value).ClearRoute(destIp, gatewayIp, mask);
            _appliedRoutesList.RemoveWhere(x => 
                x.DestIp.Equals(destIp) && x.GatewayIp.Equals(gatewayIp) && x.NetMask.Equals(mask));
        }

        public async Task ClearRoute(string destIp, string gatewayIp, string mask, string interfaceIdx)
        {
            await (await NetworkManagement.Value).ClearRoute(destIp, gatewayIp, mask, interfaceIdx);
            _appliedRoutesList.RemoveWhere(x => 
                x.DestIp.Equals(destIp) && 
                x.GatewayIp.Equals(gatewayIp) && 
                x.NetMask.Equals(mask) && 
                x.InterfaceIdx.Equals(interfaceIdx));
        }

        public async Task RemoveCustomAppliedRoutes()
        {
            var networkManagement = await NetworkManagement.Value;

            foreach (var routeEntry in _appliedRoutesList)
            {
                // Entries with an interface index are cleared with all four values. Entries with a
                // destination, gateway and mask are deleted from the named adapter by destination
                // and mask only. Anything else falls back to clearing by destination.
                if (routeEntry.InterfaceIdx != null)
                {
                    await networkManagement.ClearRoute(routeEntry.DestIp, routeEntry.GatewayIp, routeEntry.NetMask, routeEntry.InterfaceIdx);
                    continue;
                } 
                
                if (routeEntry.DestIp != null && routeEntry.GatewayIp != null && routeEntry.NetMask != null)
                {
                    await networkManagement.DeleteRoutesFromInterface(
                        routeEntry.DestIp, routeEntry.NetMask, LorbeRel.Core.Common.Consts.ValsaliaAdapterName);
                    continue;
                }

                await networkManagement.ClearRoute(routeEntry.DestIp);
            }

            // The record is emptied only after the loop, so if a removal call throws, the entries
            // that remain stay recorded.
            _appliedRoutesList.Clear();
        }
    }

    public class RoutingTableEntry
    {
        public string DestIp { get; set; }
        public string GatewayIp { get; set; }
        public string NetMask { get; set; }
        public string InterfaceIdx { get; set; }
    }
}
