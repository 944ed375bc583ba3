/*
 * Hosts the chaining gRPC service on a named-pipe channel and hands each incoming call to a single
 * downstream handler, the terminal. Chain or Terminate set that handler; whichever is called last
 * wins. Start must be called to begin listening. The nested GrpcServer adapter forwards the
 * generated service's ExecuteRequest to OnExecuteRequest, which converts protobuf messages to
 * internal ones and back. Every exception is mapped to a failure response, so a call returns a
 * response instead of a gRPC fault.
 */
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Transport
{
    public class GrpcTransportServer : IpcServerBase, ITransportServer
    {
        /// <summary>
        /// Unset until Chain or Terminate is called. Requests arriving before then get
        /// NoHandleRouting.
        /// </summary>
        private ITerminal _terminal;

        public GrpcTransportServer(string channel) : base(channel)
        {
        }

        public GrpcTransportServer(string channel, int threadPoolSize) : base(channel)
        {
            // ThreadPoolSize is set after the base constructor runs but before Start, so it takes
            // effect when the server starts.
            this.ThreadPoolSize = threadPoolSize;
        }

        public GrpcTransportServer Start()
        {
            this.StartServer();
            return this;
        }

        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            ChainingIpcService.BindService(serviceBinder, new GrpcServer(this));
        }

        protected override bool VerifyNewClientConnection(int pid, string clientProcess)
        {
            // Every connecting client is accepted regardless of pid or process name.
            return true;
        }

        public IServerInterceptor Chain(IServerInterceptor interceptor)
        {
            this._terminal = interceptor;
            // The interceptor is returned so the caller can keep chaining onto it, for example by
            // calling Terminate on it with the final server.
            return interceptor;
        }

        public void Terminate(IServer terminal)
        {
            this._terminal = terminal;
        }

        private async Task<ChainableIpcResponse> OnExecuteRequest(ChainableIpcRequest grpcRequest, ServerCallContext context)
        {
            if (this._terminal == null)
            {
                // The response carries only the code. Its payload stays empty, so the client
                // decodes an empty error message.
                return MakeFailureResponse(ErrorCode.NoHandleRouting);
            }

            try
            {
                // Conversion runs inside the try, so malformed headers or a null response payload
                // also end as failure responses.
                var request = ConvertRequest(grpcRequest);

                var response = await this._terminal.ExecuteRequestAsync(request);

                return ConvertResponse(response);
            }
            catch (MelranexClientGrpcException ex)
            {
                IpcLogger.GetLogger(typeof(GrpcTransportClient)).Error(() => $"Error while handling request: `{grpcRequest.Method}`, error code {ex.Code}.", ex, nameof(this.OnExecuteRequest));
                // The exception's own code and message are passed through, so errors such as
                // MethodNotFoundOnServer keep their meaning for the client.
                return MakeFailureResponse(ex.Code, ex.Message);
            }
            catch (System.Exception e)
            {
                IpcLogger.GetLogger(typeof(GrpcTransportClient)).Error(() => $"Error while handling request: `{grpcRequest.Method}`.", e, nameof(this.OnExecuteRequest));
                // Other exceptions become Unknown with no payload; their details are only logged.
                return MakeFailureResponse(ErrorCode.Unknown);
            }
        }

        #region Custom<->Grpc converters and invokers
        /// <summary>
        /// Mirrors GrpcTransportClient.ConvertResponse: headers with an empty identifier are
        /// dropped, and failed splits with an identifier are logged and still added.
        /// </summary>
        private static IpcRequest ConvertRequest(ChainableIpcRequest grpcRequest)
        {
            IpcRequest request = new IpcRequest
            {
                Method = grpcRequest.Method,
                Payload = grpcRequest.Payload.ToByteArray()
            };

            foreach (var header in grpcRequest.Headers)
            {
                if (!HeadersHelper.TrySplitHeader(header, out string headerIdentifier, out string headerValue) && !string.IsNullOrEmpty(headerIdentifier))
                {
                    IpcLogger.GetLogger(typeof(GrpcTransportClient)).Warning(() => $"Invalid header provided: `{headerIdentifier}`.", methodName: nameof(ConvertRequest));
                }

                if (!string.IsNullOrEmpty(headerIdentifier))
                    request.Headers.Add(headerIdentifier, headerValue);
            }

            return request;
        }

        private static ChainableIpcResponse ConvertResponse(IpcResponse response)
        {
            var result = new ChainableIpcResponse
            {
                Code = (int)response.ErrorCode,
                Payload = ByteString.CopyFrom(response.Response)
            };

            result.Headers.AddRange(response.Headers.Select(x => x.AssembleHeader()));

            return result;
        }

        private static ChainableIpcResponse MakeFailureResponse(ErrorCode errorCode)
        {
            return new ChainableIpcResponse
            {
                Code = (int)errorCode
            };
        }

        private static ChainableIpcResponse MakeFailureResponse(ErrorCode errorCode, string error)
        {
            return new ChainableIpcResponse
            {
                Code = (int)errorCode,
                Payload = ByteString.CopyFromUtf8(error)
            };
        }
        #endregion

        private class GrpcServer : ChainingIpcService.ChainingIpcServiceBase
        {
            private readonly GrpcTransportServer _parent;

            public GrpcServer(GrpcTransportServer parent)
            {
                this._parent = parent;
            }

            public override Task<ChainableIpcResponse> ExecuteRequest(ChainableIpcRequest request, ServerCallContext context)
            {
                // The call context is passed along but not used by OnExecuteRequest.
                return this._parent.OnExecuteRequest(request, context);
            }
        }
    }
}
