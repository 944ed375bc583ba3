using System;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Json;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Grpc;

namespace Melranex.Communication.Ipc.Core
{
    /// <summary>
    /// Base of the IPC clients: a named pipe channel to the server, and the secure session that
    /// encrypts the calls.
    /// </summary>
    public abstract class IpcClientBase
    {
        private class KeyExchange : ISessionKeyAsyncExchange
        {
            private readonly IpcClientBase _client;

            public KeyExchange(IpcClientBase client) => _client = client;

            public Task<KeyExchangeResult> ExchangeSessionKeysAsync(byte[] publicKeyBytes) => _client.OnExchangeSessionKeysAsync(publicKeyBytes);
        }

        /// <summary>The pipe the client talks to.</summary>
        public string CurrentChannel { get; private set; }

        protected RpcSession CurrentSession { get; set; }

        protected CallInvoker CreatePipeClient(string channel, int connectionTimeout)
        {
            CurrentChannel = channel;
            return new NamedPipeChannel(".", channel, new NamedPipeChannelOptions { ConnectionTimeout = connectionTimeout });
        }

        /// <summary>
        /// Sends the public key to the server; the answer carries the server's key and the token.
        /// </summary>
        protected abstract Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes);

        /// <summary>
        /// Makes a session with the server unless one exists; CurrentSession stays null when the
        /// exchange fails.
        /// </summary>
        protected void AcquireSession() => AcquireSessionAsync().GetAwaiter().GetResult();

        protected async Task AcquireSessionAsync()
        {
            if (CurrentSession != null)
            {
                return;
            }
            try
            {
                CurrentSession = await RpcSession.CreateAsync(new KeyExchange(this));
            }
            catch (RpcException)
            {
                CurrentSession = null;
            }
        }

        protected static KeyExchangeResult MakeKeyExchangeResultSuccess(byte[] serverPublicKey, byte[] sessionToken) =>
            new KeyExchangeResult(ErrorCode.NoError, serverPublicKey, sessionToken);

        protected static KeyExchangeResult MakeKeyExchangeResultFailure(ErrorCode errorCode) =>
            new KeyExchangeResult(errorCode, null, null);

        protected static ECDHPublicKeyRequest MakeNewPublicKeyRequest(byte[] publicKeyBytes) =>
            new ECDHPublicKeyRequest { PublicKey = ByteString.CopyFrom(publicKeyBytes) };

        /// <summary>
        /// A success carries the decrypted message; a failure carries the code and, when the
        /// server sent one, the details of its encrypted error message.
        /// </summary>
        protected static RpcResult<T> DecryptResponse<T>(RpcSession session, EncryptedResponse response) where T : JsonMessage
        {
            var errorCode = (ErrorCode)response.ErrorCode;
            if (errorCode != ErrorCode.NoError)
            {
                if (response.Payload.IsEmpty)
                {
                    return RpcResult<T>.Failure(errorCode);
                }
                var error = JsonMessage.FromJson<ErrorMessage>(session.DecryptResponse(response));
                return RpcResult<T>.Failure(errorCode, error.Details);
            }
            try
            {
                return RpcResult<T>.Success(JsonMessage.FromJson<T>(session.DecryptResponse(response)));
            }
            catch (Exception)
            {
                return RpcResult<T>.Failure(ErrorCode.DecryptionFailed);
            }
        }

        protected static RpcResult MakeRpcResultFromEmptyResponse(EmptyResponse response)
        {
            var errorCode = (ErrorCode)response.ErrorCode;
            if (errorCode == ErrorCode.NoError)
            {
                return RpcResult.Success();
            }
            return string.IsNullOrEmpty(response.ErrorDetails) ? RpcResult.Failure(errorCode) : RpcResult.Failure(errorCode, response.ErrorDetails);
        }
    }
}
