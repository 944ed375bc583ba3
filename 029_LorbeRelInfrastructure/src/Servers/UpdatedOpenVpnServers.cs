using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Infrastructure.Servers
{
    /// <summary>
    /// Returns the given servers with loads refreshed from the API, keeping the original order.
    /// </summary>
    public class UpdatedOpenVpnServers : IServers
    {
        private readonly IEnumerable<IServer> _servers;
        private readonly IApiServers _apiServers;

        public UpdatedOpenVpnServers(List<IServer> servers, IApiServers apiServers)
        {
            _servers = servers;
            _apiServers = apiServers;
        }

        public async Task<IEnumerable<IServer>> Servers()
        {
            using CancellationTokenSource cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            List<ServerLoad> serverLoads = new List<ServerLoad>(await _apiServers.Loads(cancellationSource.Token));
            var updatedServers = new List<IServer>();
            foreach (var server in _servers)
            {
                // This is a linear search per server, so the cost grows as servers times loads.
                var serverLoad = serverLoads.FirstOrDefault(n => n.Id == server.Describe().Id);
                // A server with no matching load entry is kept unchanged rather than dropped.
                updatedServers.Add(serverLoad == null ? server : server.UpdateLoad(serverLoad.Load));
            }

            return updatedServers;
        }
    }
}
