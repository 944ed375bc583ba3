/*
 * Hands out the service's generated gRPC clients, each built on one intercepted channel to a fixed
 * host and port. When that channel is found failed or shut down, it is swapped for a fresh one.
 * Each GetClient call creates a new client object but shares the current invoker. Shutdown and
 * Dispose close channels through the process-wide gRPC environment, not through this channel
 * alone.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using gRPCContracts;
using static gRPCContracts.FileProtection;
using static gRPCContracts.Settings;
using static gRPCContracts.UrlProtection;
using static gRPCContracts.WinServiceManager;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using System;
using System.Threading.Tasks;
using static LorbeRel.Core.Abstract.Log.Logging.LogProvider;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionClientFactory : ISettingsClientFactory, IUrlProtectionClientFactory, IFileProtectionClientFactory, IWinServiceManagerClientFactory, IGrpcChannel, IDisposable
    {
        private Channel _channel;
        private CallInvoker _invoker;

        public string HostAddress { get; }

        public int Port { get; }

        private readonly ILog _log;

        public ThreatProtectionClientFactory(string hostAddress, int port)
        {
            HostAddress = hostAddress;
            Port = port;
            _channel = new Channel(hostAddress, port, ChannelCredentials.Insecure);
            _log = GetLogger("ThreatProtection");
            // Every call made through the invoker passes the interceptor first, which logs the
            // method and, for unary calls, the response or the error.
            _invoker = _channel.Intercept(new ThreatProtectionClientInterceptor(_log));
        }

        /// <summary>
        /// Idle, Connecting and Ready channels are reused; any other state replaces the channel. Clients
        /// already handed out keep the invoker they were built with.
        /// </summary>
        private CallInvoker GetInvoker()
        {
            // check if underlying channel is failed or shut down. If yes, create a new channel
            if (_channel.State == ChannelState.TransientFailure || _channel.State == ChannelState.Shutdown)
            {
                // A channel that is already shut down needs no further shutdown. A failed one is
                // closed in the background without awaiting, so GetInvoker stays synchronous.
                if (_channel.State != ChannelState.Shutdown)
                {
#pragma warning disable 4014
                    _channel.ShutdownAsync();
#pragma warning restore 4014
                }

                _channel = new Channel(HostAddress, Port, ChannelCredentials.Insecure);

                _invoker = _channel.Intercept(new ThreatProtectionClientInterceptor(_log));
            }

            return _invoker;
        }

        /// <summary>
        /// These are explicit implementations, so each GetClient is reachable only through its own
        /// factory interface.
        /// </summary>
        SettingsClient ISettingsClientFactory.GetClient() => new SettingsClient(GetInvoker());

        UrlProtectionClient IUrlProtectionClientFactory.GetClient() => new UrlProtectionClient(GetInvoker());

        FileProtectionClient IFileProtectionClientFactory.GetClient() => new FileProtectionClient(GetInvoker());

        WinServiceManagerClient IWinServiceManagerClientFactory.GetClient() => new WinServiceManagerClient(GetInvoker());

        public async Task Shutdown()
        {
            if (_channel != null && _channel.State != ChannelState.Shutdown)
            {
                // ShutdownChannelsAsync closes every active channel in the process, not only this
                // factory's channel.
                await GrpcEnvironment.ShutdownChannelsAsync();
            }
        }

        public void Dispose()
        {
#pragma warning disable 4014
            // Waits at most 100 ms for the shutdown, then returns whether or not it has finished.
            GrpcEnvironment.ShutdownChannelsAsync().Wait(100);
#pragma warning restore 4014
        }
    }
}
