// Stand-in for the GrpcDotNetNamedPipes package (not served by NuGet): the client side, a
// CallInvoker that carries each unary call over its own named pipe connection.
using System;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Grpc.NamedPipes.Logging;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeChannelOptions
    {
        /// <summary>Milliseconds to wait for the server pipe; null waits without limit.</summary>
        public int? ConnectionTimeout { get; set; }
    }

    public class NamedPipeChannel : CallInvoker
    {
        private readonly string _serverName;
        private readonly string _pipeName;
        private readonly NamedPipeChannelOptions _options;

        public NamedPipeChannel(string serverName, string pipeName) : this(serverName, pipeName, new NamedPipeChannelOptions())
        {
        }

        public NamedPipeChannel(string serverName, string pipeName, NamedPipeChannelOptions options)
        {
            _serverName = serverName;
            _pipeName = pipeName;
            _options = options ?? new NamedPipeChannelOptions();
        }

        /// <summary>
        /// The host argument and the call's deadline and request headers are ignored here, and only
        /// the cancellation token is honoured, whereas the GrpcDotNetNamedPipes package carries
        /// deadlines and metadata.
        /// </summary>
        public override TResponse BlockingUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            CallAsync(method, options, request).GetAwaiter().GetResult();

        public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request)
        {
            var status = Status.DefaultSuccess;
            var call = CallAsync(method, options, request);
            // Response headers and trailers are always empty here, and disposing the call does
            // nothing.
            return new AsyncUnaryCall<TResponse>(call, Task.FromResult(new Metadata()),
                () => call.IsFaulted && call.Exception?.InnerException is RpcException e ? e.Status : status,
                () => new Metadata(), () => { });
        }

        private async Task<TResponse> CallAsync<TRequest, TResponse>(Method<TRequest, TResponse> method, CallOptions options, TRequest request)
            where TRequest : class where TResponse : class
        {
            var ct = options.CancellationToken;
            using var pipe = new NamedPipeClientStream(_serverName, _pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            try
            {
                await pipe.ConnectAsync(_options.ConnectionTimeout ?? Timeout.Infinite, ct);
                var requestBytes = PipeMarshalling.Serialize(method.RequestMarshaller, request);
                await NamedPipeFraming.WriteAsync(pipe, 0, method.FullName, requestBytes, ct);
                var (code, detail, payload) = await NamedPipeFraming.ReadAsync(pipe, ct);
                if (code != (int)StatusCode.OK)
                {
                    throw new RpcException(new Status((StatusCode)code, detail));
                }
                return PipeMarshalling.Deserialize(method.ResponseMarshaller, payload);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                throw new RpcException(new Status(StatusCode.Cancelled, "Call cancelled."));
            }
            catch (Exception e) when (e is not RpcException)
            {
                NamedPipesLogger.Log(LogLevel.Debug, $"Call {method.FullName} on pipe {_pipeName} failed.", e);
                throw new RpcException(new Status(StatusCode.Unavailable, e.Message, e));
            }
        }

        /// <summary>
        /// All three streaming call types throw in this stub, while the GrpcDotNetNamedPipes
        /// package carries client, server and duplex streaming calls as well as unary ones.
        /// </summary>
        public override AsyncServerStreamingCall<TResponse> AsyncServerStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options, TRequest request) =>
            throw new NotSupportedException("Only unary calls are carried.");

        public override AsyncClientStreamingCall<TRequest, TResponse> AsyncClientStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            throw new NotSupportedException("Only unary calls are carried.");

        public override AsyncDuplexStreamingCall<TRequest, TResponse> AsyncDuplexStreamingCall<TRequest, TResponse>(Method<TRequest, TResponse> method, string host, CallOptions options) =>
            throw new NotSupportedException("Only unary calls are carried.");
    }
}
