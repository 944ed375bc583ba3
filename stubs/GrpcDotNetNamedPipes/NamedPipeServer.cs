// Stand-in for the GrpcDotNetNamedPipes package (not served by NuGet): the server side, a
// ServiceBinderBase that collects unary handlers and listeners that answer one call per
// connection.
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Grpc.NamedPipes.Logging;

namespace GrpcDotNetNamedPipes
{
    public class NamedPipeServerOptions
    {
        public PipeSecurity PipeSecurity { get; set; }
    }

    public class NamedPipeServer : IDisposable
    {
        private readonly string _pipeName;
        private readonly NamedPipeServerOptions _options;
        private readonly int _threadPoolSize;
        private readonly Binder _binder = new Binder();
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public NamedPipeServer(string pipeName) : this(pipeName, new NamedPipeServerOptions())
        {
        }

        public NamedPipeServer(string pipeName, NamedPipeServerOptions options) : this(pipeName, options, 4)
        {
        }

        public NamedPipeServer(string pipeName, NamedPipeServerOptions options, int threadPoolSize)
        {
            _pipeName = pipeName;
            _options = options ?? new NamedPipeServerOptions();
            _threadPoolSize = Math.Max(1, threadPoolSize);
        }

        public ServiceBinderBase ServiceBinder => _binder;

        public void Start()
        {
            for (var i = 0; i < _threadPoolSize; i++)
            {
                _ = Task.Run(ListenLoop);
            }
        }

        public void Kill() => _cts.Cancel();

        public void Dispose() => Kill();

        private NamedPipeServerStream CreatePipe() =>
            OperatingSystem.IsWindows() && _options.PipeSecurity != null
                ? NamedPipeServerStreamAcl.Create(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, _options.PipeSecurity)
                : new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

        private async Task ListenLoop()
        {
            var ct = _cts.Token;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    using var pipe = CreatePipe();
                    await pipe.WaitForConnectionAsync(ct);
                    await HandleConnection(pipe, ct);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception e)
                {
                    NamedPipesLogger.Log(LogLevel.Error, $"Connection on pipe {_pipeName} failed.", e);
                }
            }
        }

        /// <summary>Reads one call from a connected client, runs its handler and writes the answer.</summary>
        protected virtual async Task HandleConnection(NamedPipeServerStream pipeStream, CancellationToken ct)
        {
            var (_, method, request) = await NamedPipeFraming.ReadAsync(pipeStream, ct);
            int code = (int)StatusCode.OK;
            string detail = string.Empty;
            byte[] response = Array.Empty<byte>();
            if (!_binder.Handlers.TryGetValue(method, out var handler))
            {
                code = (int)StatusCode.Unimplemented;
                detail = $"Method {method} is not bound.";
            }
            else
            {
                try
                {
                    response = await handler(request, new PipeCallContext(method, ct));
                }
                catch (RpcException e)
                {
                    (code, detail) = ((int)e.StatusCode, e.Status.Detail);
                }
                catch (Exception e)
                {
                    (code, detail) = ((int)StatusCode.Unknown, e.Message);
                }
            }
            await NamedPipeFraming.WriteAsync(pipeStream, code, detail, response, ct);
        }

        private class Binder : ServiceBinderBase
        {
            public ConcurrentDictionary<string, Func<byte[], ServerCallContext, Task<byte[]>>> Handlers { get; } = new();

            /// <summary>
            /// Only the unary overload is overridden. Grpc.Core's ServiceBinderBase throws
            /// NotImplementedException from its streaming AddMethod overloads, so binding a service
            /// that declares any streaming method fails here, unlike the package, which serves
            /// them.
            /// </summary>
            public override void AddMethod<TRequest, TResponse>(Method<TRequest, TResponse> method, UnaryServerMethod<TRequest, TResponse> handler)
            {
                Handlers[method.FullName] = async (bytes, context) =>
                    PipeMarshalling.Serialize(method.ResponseMarshaller, await handler(PipeMarshalling.Deserialize(method.RequestMarshaller, bytes), context));
            }
        }

        private class PipeCallContext : ServerCallContext
        {
            private readonly string _method;
            private readonly CancellationToken _ct;

            public PipeCallContext(string method, CancellationToken ct)
            {
                _method = method;
                _ct = ct;
            }

            protected override string MethodCore => _method;
            protected override string HostCore => ".";
            protected override string PeerCore => "pipe";
            /// <summary>
            /// Every call has no deadline, empty request headers and an empty auth context here,
            /// and response headers that the handler writes are dropped, whereas the package passes
            /// the client's deadline and headers through.
            /// </summary>
            protected override DateTime DeadlineCore => DateTime.MaxValue;
            protected override Metadata RequestHeadersCore { get; } = new Metadata();
            protected override CancellationToken CancellationTokenCore => _ct;
            protected override Metadata ResponseTrailersCore { get; } = new Metadata();
            protected override Status StatusCore { get; set; }
            protected override WriteOptions WriteOptionsCore { get; set; }
            protected override AuthContext AuthContextCore => new AuthContext(null, new());
            protected override ContextPropagationToken CreatePropagationTokenCore(ContextPropagationOptions options) => throw new NotSupportedException();
            protected override Task WriteResponseHeadersAsyncCore(Metadata responseHeaders) => Task.CompletedTask;
        }
    }
}
