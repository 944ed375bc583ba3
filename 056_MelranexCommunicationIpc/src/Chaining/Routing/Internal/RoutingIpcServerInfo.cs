/*
 * Service on the routing server that answers status queries. Ping always returns "Pong", and
 * GetCapabilities returns the settable Capabilities string, which is empty by default.
 * ImplementedInterfaces returns the keys of the server's Implementors as an array taken at call
 * time.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Chaining.Routing.Server;
using Melranex.Communication.Ipc.Core.Utils;
using System.Linq;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Chaining.Routing.Internal
{
    internal class RoutingIpcServerInfo : IGrpcService<IRoutingIpcServerInfo>, IGrpcServiceBuilder, IRoutingIpcServerInfo
    {
        private const string ReturnPingResponse = "Pong";
        private readonly ChainableRoutingIpcServer _server;

        public RoutingIpcServerInfo(ChainableRoutingIpcServer server)
        {
            _server = server;
        }
        
        public string Capabilities { get; set; } = string.Empty;

        public Task<string> Ping()
        {
            return Task.FromResult(ReturnPingResponse);
        }

        public Task<string> GetCapabilities()
        {
            return Capabilities.AsTask();
        }

        public Task<string[]> ImplementedInterfaces()
        {
            return Task.FromResult(_server.Implementors.Keys.ToArray());
        }
    }
}
