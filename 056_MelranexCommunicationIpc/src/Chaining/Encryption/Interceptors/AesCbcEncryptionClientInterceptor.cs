/*
 * Encrypts each outgoing payload with the current client session and decrypts the reply, passing
 * the IV and the session token as Base64Url headers. Both entry points follow the same order:
 * fetch or create the session, encrypt, forward, retry once with a fresh session if the server
 * reports InvalidToken, then decrypt only successful non-empty replies. The base class's transform
 * hooks are not used, because both entry points are overridden and forward directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Chaining.Abstract;
using Melranex.Communication.Ipc.Chaining.Encryption.Interfaces;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Encryption.Interceptors
{
    public class AesCbcEncryptionClientInterceptor : ClientInterceptorBase
    {
        private readonly IClientSessionManager _clientSessionManager;

        public AesCbcEncryptionClientInterceptor(IClientSessionManager clientSessionManager)
        {
            _clientSessionManager = clientSessionManager;
        }

        public override IpcResponse ExecuteRequest(IpcRequest request)
        {
            var session = _clientSessionManager.GetSession();
            var encryptedRequest = EncryptRequest(request, session);

            var encryptedResponse = DoExecuteRequest(encryptedRequest);
            // A rejected token means the server does not know this session; the cache is cleared,
            // keys are exchanged again, and the original plaintext request is re-encrypted and
            // sent once more. A second failure is returned as it is.
            if (encryptedResponse.ErrorCode == Annotations.ErrorCode.InvalidToken)
            {
                _clientSessionManager.ClearSession();
                session = _clientSessionManager.GetSession();

                encryptedRequest = EncryptRequest(request, session);
                encryptedResponse = DoExecuteRequest(encryptedRequest);
            }

            // Error replies and empty bodies are returned untouched, still carrying whatever
            // headers the server sent.
            if (encryptedResponse.ErrorCode != Annotations.ErrorCode.Undefined || encryptedResponse.Response.Length < 1)
                return encryptedResponse;

            return ProcessResult(encryptedResponse, session);
        }

        public override async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            var session = await _clientSessionManager.GetSessionAsync();
            var encryptedRequest = EncryptRequest(request, session);

            var encryptedResponse = await DoExecuteRequestAsync(encryptedRequest);
            if (encryptedResponse.ErrorCode == Annotations.ErrorCode.InvalidToken)
            {
                _clientSessionManager.ClearSession();
                session = await _clientSessionManager.GetSessionAsync();

                encryptedRequest = EncryptRequest(request, session);
                encryptedResponse = await DoExecuteRequestAsync(encryptedRequest);
            }

            if (encryptedResponse.ErrorCode != Annotations.ErrorCode.Undefined || encryptedResponse.Response.Length < 1)
                return encryptedResponse;

            return ProcessResult(encryptedResponse, session);
        }

        private static IpcRequest EncryptRequest(IpcRequest request, RpcSession session)
        {
            Guard.NotNull(request, nameof(request));
            Guard.NotNull(session, nameof(session));

            // Only the payload is encrypted; the method name and the other headers travel
            // unencrypted.
            var encryptedRequest = session.EncryptRequest(request.Payload);

            var ipcRequest = new IpcRequest
            {
                Headers = new Dictionary<string, string>(request.Headers),
                Method = request.Method,
                Payload = encryptedRequest.Payload.ToByteArray(),
            };

            // Dictionary.Add throws if the request already carries an IV or Session header, so
            // callers must not set those names themselves.
            ipcRequest.Headers.Add("IV", Core.Utils.Base64Url.Encode(encryptedRequest.Iv.ToByteArray()));
            ipcRequest.Headers.Add("Session", Core.Utils.Base64Url.Encode(encryptedRequest.SessionToken.ToByteArray()));

            return ipcRequest;
        }

        private static IpcResponse ProcessResult(IpcResponse encryptedResponse, RpcSession session)
        {
            Guard.NotNull(encryptedResponse, nameof(encryptedResponse));

            // Chooses by body length: zero bytes give a copy with the transport headers removed,
            // and anything longer is decrypted.
            return encryptedResponse.Response.Length == 0
                ? ProcessEmptyResponse(encryptedResponse)
                : DecryptResponse(encryptedResponse, session);
        }

        private static IpcResponse DecryptResponse(IpcResponse encryptedResponse, RpcSession session)
        {
            Guard.NotNull(encryptedResponse, nameof(encryptedResponse));
            Guard.NotNull(session, nameof(session));

            // Both headers must be present even though only IV is read below; a missing one raises
            // EncryptionFailure instead of a key lookup error.
            if (!encryptedResponse.Headers.ContainsKey("Session") || !encryptedResponse.Headers.ContainsKey("IV"))
            {
                throw new Annotations.MelranexClientGrpcException(
                    "One or more encryption headers not present on response.",
                    Annotations.ErrorCode.EncryptionFailure);
            }

            var grpcEncryptedResponse = new Grpc.EncryptedResponse
            {
                ErrorCode = (int)encryptedResponse.ErrorCode,
                Iv = Google.Protobuf.ByteString.CopyFrom(Core.Utils.Base64Url.Decode(encryptedResponse.Headers["IV"])),
                Payload = Google.Protobuf.ByteString.CopyFrom(encryptedResponse.Response)
            };

            var ipcResponse = new IpcResponse
            {
                ErrorCode = encryptedResponse.ErrorCode,
                Headers = new Dictionary<string, string>(encryptedResponse.Headers),
                Response = session.DecryptResponse(grpcEncryptedResponse)
            };

            // The transport headers are stripped from the copy so the caller sees only application
            // headers.
            ipcResponse.Headers.Remove("Session");
            ipcResponse.Headers.Remove("IV");

            return ipcResponse;
        }

        private static IpcResponse ProcessEmptyResponse(IpcResponse encryptedResponse)
        {
            Guard.NotNull(encryptedResponse, nameof(encryptedResponse));

            var response = new IpcResponse
            {
                ErrorCode = encryptedResponse.ErrorCode,
                Headers = new Dictionary<string, string>(encryptedResponse.Headers),
                Response = System.Array.Empty<byte>(),
            };

            response.Headers.TryRemove("Session");
            response.Headers.TryRemove("IV");

            return response;
        }
    }
}
