/*
 * Keeps a set of client addresses that have a route through one gateway and mask, and brings it in
 * line with each list passed to SetClientRoutes. Routes are added for newly listed clients and
 * deleted for clients no longer listed. The set is the only record of what was routed, so
 * ClearRoutes and Dispose delete routes only for clients in it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraviRel.Telio.Common;

namespace DraviRel.Telio
{
    public class AutoCleanupRouteManager : IDisposable
    {
        private readonly INetworkManagement _networkManagement;
        private readonly string _gatewayIp;
        private readonly string _netMask;
        private bool _isDisposed;
        private readonly HashSet<string> _connectedClients = new HashSet<string>();

        public AutoCleanupRouteManager(INetworkManagement networkManagement, string gatewayIp, string netMask)
        {
            _networkManagement = networkManagement;
            _gatewayIp = gatewayIp;
            _netMask = netMask;
        }

        public async Task SetClientRoutes(string[] clients)
        {
            // Starts as every currently routed client, and AddRoute strikes out each one still
            // listed, so what remains are the clients to drop; e.g. with {A,B} routed and a call
            // with [B,C], A is cleared, B is untouched and C is added.
            var removedClients = new HashSet<string>(_connectedClients);

            foreach (var client in clients)
            {
                await AddRoute(client, removedClients);
            }

            foreach (var oldClient in removedClients)
            {
                // The client leaves the set whatever ClearRoute returns.
                _connectedClients.Remove(oldClient);
                await _networkManagement.ClearRoute(oldClient, _gatewayIp, _netMask);
            }
        }

        private async Task AddRoute(string client, HashSet<string> toRemove)
        {
            toRemove.Remove(client);

            // Add returns false for a client already routed, including a duplicate in the same
            // array, so SetRoute runs once per routed client. A client whose route fails is struck
            // out again, so a later call retries it.
            if (_connectedClients.Add(client))
            {
                var result = await _networkManagement.SetRoute(client, _gatewayIp, _netMask);
                if (!result.IsSuccess)
                {
                    _connectedClients.Remove(client);
                }
            }
        }

        public async Task ClearRoutes()
        {
            foreach (var api in _connectedClients)
            {
                await _networkManagement.ClearRoute(api, _gatewayIp, _netMask);
            }
            _connectedClients.Clear();
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // Blocks until all routes are cleared; running ClearRoutes on a pool thread keeps its
            // awaits off the caller's synchronization context while this thread waits.
            Task.Run(() => ClearRoutes()).GetAwaiter().GetResult();
            _isDisposed = true;
        }
    }
}
