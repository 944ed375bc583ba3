using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Chaining.Encryption;
using Melranex.Communication.Ipc.Chaining.Encryption.Interceptors;
using Melranex.Communication.Ipc.Chaining.Interceptors;
using Melranex.Communication.Ipc.Chaining.Routing.Builders;
using Melranex.Communication.Ipc.Chaining.Routing.Internal;
using Melranex.Communication.Ipc.Chaining.Routing.Server;
using Melranex.Communication.Ipc.Chaining.Transport;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Internal;

namespace Melranex.Communication.Ipc.Routing.Server
{
    /// <summary>
    /// Serves the registered IPC services on a channel: the routing server on the channel's pipe
    /// (what discovery and routing clients call) and the chained server, encrypted and gzipped,
    /// on "V2\channel" (what MelranexIpcChainedClient calls). Both run the same services.
    /// </summary>
    public class MelranexGrpcServerRouter : IDisposable
    {
        private readonly ChainableRoutingIpcServer _server;
        private readonly RoutingIpcServer _routingServer;
        private readonly GrpcTransportServer _chainedServer;

        public string Channel { get; }

        public MelranexGrpcServerRouter(string channel, string capabilities, IEnumerable<IGrpcServiceBuilder> builders,
            MelranexGrpcServerType serverType = MelranexGrpcServerType.Routing | MelranexGrpcServerType.Chained)
        {
            Channel = channel;
            _server = new ChainableRoutingIpcServer(capabilities, builders ?? Enumerable.Empty<IGrpcServiceBuilder>());
            _server.RegisterService<IMelranexGrpcServerInfo>(new RoutingIpcServerInfo(_server) { Capabilities = _server.Capabilities });
            if (serverType.HasFlag(MelranexGrpcServerType.Chained))
            {
                _chainedServer = new ChainableRoutingIpcServerBuilder($"V2\\{channel}")
                    .Add(new AesCbcEncryptionServerInterceptor(new ServerSessionManager()))
                    .Add(new GzipServerInterceptor())
                    .Terminate(_server)
                    .Build()
                    .Start();
            }
            if (serverType.HasFlag(MelranexGrpcServerType.Routing))
            {
                _routingServer = new RoutingIpcServer(channel) { OnExecuteRequest = ExecuteRoutedRequest };
            }
        }

        public MelranexGrpcServerRouter RegisterService<TInterface>(TInterface instance)
        {
            _server.RegisterService(instance);
            return this;
        }

        private async Task<RoutableIpcResponse> ExecuteRoutedRequest(RoutableIpcRequest request)
        {
            var response = await _server.ExecuteRequestAsync(new IpcRequest { Method = request.Route, Payload = request.Payload.ToByteArray() });
            return new RoutableIpcResponse { Code = (int)response.ErrorCode, Payload = ByteString.CopyFrom(response.Response) };
        }

        public void Dispose()
        {
            _routingServer?.Dispose();
            _chainedServer?.Dispose();
        }
    }
}
