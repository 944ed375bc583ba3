/*
 * Refreshes the load of each ServerDescription in a fixed list by downloading every server's load
 * in one call and matching entries by server id. Loads are updated in place on the shared
 * description objects, so the original list reflects the new values too. Exceptions from the
 * download, including an empty response, propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.Servers.Api;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Infrastructure.Servers
{
    public class UpdatedOpenVpnServers : IServers
    {
        private readonly IEnumerable<ServerDescription> _servers;
        private readonly ServersClient _apiServers;

        public UpdatedOpenVpnServers(List<ServerDescription> servers, ServersClient apiServers)
        {
            _servers = servers;
            _apiServers = apiServers;
        }

        public async Task<ServerDescription[]> Servers()
        {
            using CancellationTokenSource cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            // The 30-second token bounds the whole loads request.
            List<ServerLoad> serverLoads = new List<ServerLoad>(await _apiServers.Loads(cancellationSource.Token));
            var updatedServers = new List<ServerDescription>();
            foreach (var server in _servers)
            {
                // This is a linear scan per server, and the first load entry with a matching id
                // wins.
                var serverLoad = serverLoads.FirstOrDefault(n => n.Id == server.ServerConnectRelatedInfo.Id);
                if (serverLoad != null)
                {
                    // This changes the shared object, so every holder of this description sees the
                    // new load.
                    server.MetaData.UpdateLoad(serverLoad.Load);
                }

                // A server with no matching load entry is still returned, keeping its previous
                // load.
                updatedServers.Add(server);
            }

            return updatedServers.ToArray();
        }
    }
}
