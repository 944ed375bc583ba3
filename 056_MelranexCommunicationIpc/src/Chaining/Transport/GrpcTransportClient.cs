/*
 * Sends IPC requests to a chaining server over a local named pipe using a generated gRPC client.
 * ExecuteRequest and ExecuteRequestAsync differ only in blocking versus awaiting; both convert the
 * internal request to the protobuf message, call the service, and convert the reply back. Headers
 * travel as assembled strings and are split again on the way back. Error codes are carried as
 * plain integers and cast back to ErrorCode.
 */
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Transport
{
    public class GrpcTransportClient : ITransportClient, ITerminal
    {
        private readonly ChainingIpcService.ChainingIpcServiceClient _client;

        public GrpcTransportClient(string channel)
        {
            // "." targets the local machine. The timeout option bounds how long a call waits to
            // connect to the pipe.
            NamedPipeChannelOptions options = new NamedPipeChannelOptions {ConnectionTimeout = 5000};
            var namedPipeChannel = new NamedPipeChannel(".", channel, options);
            this._client = new ChainingIpcService.ChainingIpcServiceClient(namedPipeChannel);
        }

        public IpcResponse ExecuteRequest(IpcRequest request)
        {
            // The request's hash code tags the request, fire and response log lines, so they can
            // be matched in interleaved logs.
            IpcLogger.GetLogger(this).Debug(() => $"Making an IPC request [{request.GetHashCode()}] to {request.Method} with payload:\n{request.Payload.Encode()}",
                methodName: nameof(ExecuteRequest));

            //Propagate data to Grpc
            IpcLogger.GetLogger(this).Debug(() => $"Firing ExecuteRequest for [{request.GetHashCode()}].", methodName: nameof(ExecuteRequest));
            ChainableIpcResponse response = this._client.ExecuteRequest(ConvertRequest(request));
            IpcLogger.GetLogger(this).Debug(() => $"Response for [{request.GetHashCode()}] response code: {response.Code}", methodName: nameof(ExecuteRequest));

            //Convert response data from Grpc to internal
            return ConvertResponse(response);
        }

        public async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            IpcLogger.GetLogger(this).Debug(() => $"Making an IPC request [{request.GetHashCode()}] to {request.Method} with payload:\n{request.Payload.Encode()}",
                methodName: nameof(ExecuteRequestAsync));

            //Propagate data to Grpc
            IpcLogger.GetLogger(this).Debug(() => $"Firing ExecuteRequest for [{request.GetHashCode()}].", methodName: nameof(ExecuteRequestAsync));
            ChainableIpcResponse response = await this._client.ExecuteRequestAsync(ConvertRequest(request));
            IpcLogger.GetLogger(this).Debug(() => $"Response for [{request.GetHashCode()}] response code: {response.Code}", methodName: nameof(ExecuteRequestAsync));

            //Convert response data from Grpc to internal
            return ConvertResponse(response);
        }

        private static ChainableIpcRequest ConvertRequest(IpcRequest request)
        {
            var result = new ChainableIpcRequest
            {
                Method = request.Method,
                Payload = ByteString.CopyFrom(request.Payload)
            };

            // Each header is flattened to one string; the receiving side splits it again with
            // HeadersHelper.TrySplitHeader.
            result.Headers.AddRange(request.Headers.Select(x => x.AssembleHeader()));

            return result;
        }

        private static IpcResponse ConvertResponse(ChainableIpcResponse grpcResponse)
        {
            var response = new IpcResponse
            {
                ErrorCode = (ErrorCode)grpcResponse.Code,
                Response = grpcResponse.Payload.ToByteArray()
            };

            foreach (var header in grpcResponse.Headers)
            {
                // A header that fails to split but still yields an identifier is logged as
                // invalid. Headers with an empty identifier are dropped without a log.
                if (!HeadersHelper.TrySplitHeader(header, out string headerIdentifier, out string headerValue) && !string.IsNullOrEmpty(headerIdentifier))
                {
                    IpcLogger.GetLogger(typeof(GrpcTransportClient)).Warning(() => $"Invalid header provided: `{headerIdentifier}`.", methodName: nameof(ConvertResponse));
                }

                // A header with a non-empty identifier is added even when splitting failed, so a
                // malformed header still arrives with whatever value was split out.
                if (!string.IsNullOrEmpty(headerIdentifier))
                    response.Headers.Add(headerIdentifier, headerValue);
            }

            return response;
        }
    }
}
