/*
 * Wraps UpdatedOpenVpnServers and falls back to the ServerDescription list it was given when
 * refreshing loads fails. Lost connectivity, API communication errors and cancellations, such as
 * the 30-second limit in the wrapped class, all return that list. Any other exception propagates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Infrastructure.Errors;

namespace LorbeRel.Infrastructure.Servers
{
    public class ErrorHandlingUpdatedOpenVpnServers : IServers
    {
        private readonly IEnumerable<ServerDescription> _servers;
        private readonly UpdatedOpenVpnServers _updatedServers;

        public ErrorHandlingUpdatedOpenVpnServers(List<ServerDescription> servers, UpdatedOpenVpnServers updatedServers)
        {
            _servers = servers;
            _updatedServers = updatedServers;
        }

        public async Task<ServerDescription[]> Servers()
        {
            try
            {
                return await _updatedServers.Servers();
            }
            catch (NoInternetException)
            {
                return _servers.ToArray();
            }
            catch (Exception e) when (e.IsApiCommunicationException() || e is OperationCanceledException)
            {
                // The fallback returns the same objects, with whatever loads they already hold.
                return _servers.ToArray();
            }
        }
    }
}
