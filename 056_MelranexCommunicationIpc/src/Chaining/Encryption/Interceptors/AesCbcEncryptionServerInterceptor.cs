/*
 * Server-side counterpart of the client encryption interceptor, handling only the async path shown
 * here. A request naming the key-exchange method is answered directly with a new session and never
 * reaches later nodes; every other request must carry a known Session token, is decrypted before
 * it is forwarded, and its successful non-empty response is encrypted with the same session.
 * Missing or unknown tokens produce MissingToken or InvalidToken replies rather than exceptions,
 * and InvalidToken is what makes the client run the key exchange again.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Chaining.Encryption.Interfaces;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Encryption.Interceptors
{
    public class AesCbcEncryptionServerInterceptor : ServerInterceptorBase
    {
        private readonly IServerSessionManager _serverSessionManager;

        public AesCbcEncryptionServerInterceptor(IServerSessionManager serverSessionManager)
        {
            _serverSessionManager = serverSessionManager;
        }

        public override async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            Guard.NotNull(request, nameof(request));

            if (IsSessionExchangeMethod(request.Method))
                return DoSessionExchange(request);

            if (!request.Headers.ContainsKey("Session"))
                return new IpcResponse {ErrorCode = Annotations.ErrorCode.MissingToken};

            // The header value is Base64Url text; the session manager decodes it to a Guid key.
            if (!_serverSessionManager.TryGetSession(request.Headers["Session"], out var session))
                return new IpcResponse {ErrorCode = Annotations.ErrorCode.InvalidToken};

            var decryptedRequest = DecryptRequest(request, session);

            var response = await DoExecuteRequestAsync(decryptedRequest);

            // Errors and empty bodies pass back unencrypted, matching the client, which only
            // decrypts successful non-empty replies.
            return response.ErrorCode != Annotations.ErrorCode.Undefined || response.Response.Length < 1
                ? response
                : EncryptResponse(response, session);
        }

        private IpcResponse DoSessionExchange(IpcRequest request)
        {
            var session = _serverSessionManager.CreateSession(request.Payload);

            // The reply body is the server's public key, and the Session header carries the token
            // the client will send back; the collection initializer adds to the header dictionary
            // the new IpcResponse already holds instead of replacing it.
            var response = new IpcResponse
            {
                Response = session.PublicKey,
                Headers = {{"Session", Core.Utils.Base64Url.Encode(session.Token.ToByteArray())}}
            };

            return response;
        }

        private static IpcRequest DecryptRequest(IpcRequest encryptedRequest, RpcSession session)
        {
            Guard.NotNull(encryptedRequest, nameof(encryptedRequest));
            Guard.NotNull(session, nameof(session));

            // Session was already checked by the caller, so here this catches a missing IV.
            if (!encryptedRequest.Headers.ContainsKey("Session") || !encryptedRequest.Headers.ContainsKey("IV"))
            {
                throw new Annotations.MelranexClientGrpcException(
                    "One or more encryption headers not present on request.",
                    Annotations.ErrorCode.EncryptionFailure);
            }

            var grpcEncryptedRequest = new Grpc.EncryptedRequest
            {
                SessionToken = Google.Protobuf.ByteString.CopyFrom(Core.Utils.Base64Url.Decode(encryptedRequest.Headers["Session"])),
                Iv = Google.Protobuf.ByteString.CopyFrom(Core.Utils.Base64Url.Decode(encryptedRequest.Headers["IV"])),
                Payload = Google.Protobuf.ByteString.CopyFrom(encryptedRequest.Payload)
            };

            var ipcRequest = new IpcRequest
            {
                Method = encryptedRequest.Method,
                Headers = new Dictionary<string, string>(encryptedRequest.Headers),
                Payload = session.DecryptRequest(grpcEncryptedRequest)
            };

            // Removing the transport headers keeps later nodes from seeing them as if they were
            // application headers.
            ipcRequest.Headers.Remove("Session");
            ipcRequest.Headers.Remove("IV");

            return ipcRequest;
        }

        private static IpcResponse EncryptResponse(IpcResponse response, RpcSession session)
        {
            Guard.NotNull(response, nameof(response));
            Guard.NotNull(session, nameof(session));

            var encryptedResponse = session.EncryptResponse(response.Response);

            var ipcResponse = new IpcResponse
            {
                ErrorCode = response.ErrorCode,
                Headers = new Dictionary<string, string>(response.Headers),
                Response = encryptedResponse.Payload.ToByteArray(),
            };

            ipcResponse.Headers.Add("IV", Core.Utils.Base64Url.Encode(encryptedResponse.Iv.ToByteArray()));
            ipcResponse.Headers.Add("Session", Core.Utils.Base64Url.Encode(session.Token.ToByteArray()));

            return ipcResponse;
        }

        private static bool IsSessionExchangeMethod(string method)
        {
            // Ordinal, case-sensitive comparison against the exact string the client builds; a
            // null method would throw here.
            return method.Equals($"{typeof(ISessionKeyAsyncExchange).FullName}:ExchangeSessionKeys");
        }
    }
}
