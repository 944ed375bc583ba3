using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Google.Protobuf;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Abstract;
using Melranex.Communication.Ipc.Core.Internal;
using Melranex.Communication.Ipc.Core.Json;
using Melranex.Communication.Ipc.Grpc;

namespace Melranex.Communication.Ipc.Core
{
    /// <summary>
    /// Base of the IPC servers: a named pipe gRPC server that asks VerifyNewClientConnection about
    /// each connecting process, and the secure sessions made by key exchanges.
    /// </summary>
    public abstract class IpcServerBase : IDisposable
    {
        private SecureNamedPipeServer _server;
        private Timer _sessionExpiryTimer;

        public string Channel { get; }

        protected int ThreadPoolSize { get; set; } = 4;

        /// <summary>Sessions by token; take a lock on it when changing it from a handler.</summary>
        protected Dictionary<Guid, RpcSession> Sessions { get; } = new Dictionary<Guid, RpcSession>();

        /// <summary>
        /// A session not refreshed (RefreshRpcSession) for this long expires: it is dropped and
        /// OnSessionExpired is called. Longer than the products' ten-minute heartbeat.
        /// </summary>
        protected TimeSpan SessionLifetime { get; set; } = TimeSpan.FromMinutes(30);

        protected IpcServerBase(string channel)
        {
            Channel = channel;
        }

        protected abstract void BindService(ServiceBinderBase serviceBinder);

        protected abstract bool VerifyNewClientConnection(int pid, string clientProcess);

        protected virtual void OnSessionExpired(Guid token, RpcSession session)
        {
        }

        /// <summary>
        /// Starts listening. Windows gets the pipe ACLs of SecureNamedPipeServer; elsewhere the
        /// pipe has the platform's default access.
        /// </summary>
        protected void StartServer()
        {
            _server = OperatingSystem.IsWindows()
                ? new SecureNamedPipeServer(Channel, ThreadPoolSize)
                : new SecureNamedPipeServer(Channel, new NamedPipeServerOptions(), ThreadPoolSize);
            _server.ClientConnected += (_, e) => e.AllowConnection = VerifyNewClientConnection(e.Pid, e.ClientPath);
            BindService(_server.ServiceBinder);
            _server.Start();
            var period = TimeSpan.FromTicks(Math.Min(SessionLifetime.Ticks / 4, TimeSpan.FromMinutes(1).Ticks));
            _sessionExpiryTimer = new Timer(_ => DropExpiredSessions(), null, period, period);
        }

        public void StopServer()
        {
            _sessionExpiryTimer?.Dispose();
            _sessionExpiryTimer = null;
            _server?.Kill();
            _server = null;
        }

        private void DropExpiredSessions()
        {
            List<RpcSession> expired;
            lock (Sessions)
            {
                expired = Sessions.Values.Where(s => DateTime.UtcNow - s.LastActivity > SessionLifetime).ToList();
                expired.ForEach(s => Sessions.Remove(s.Token));
            }
            expired.ForEach(s => OnSessionExpired(s.Token, s));
        }

        public void Dispose() => StopServer();

        /// <summary>
        /// Makes a session from the client's public key and answers with this side's key and token.
        /// </summary>
        protected ECDHPublicKeyResponse ExchangeSessionKeys(ECDHPublicKeyRequest request)
        {
            try
            {
                var session = RpcSession.Create(request.PublicKey.ToByteArray());
                lock (Sessions)
                {
                    Sessions[session.Token] = session;
                }
                return new ECDHPublicKeyResponse
                {
                    Success = true,
                    ServerPublicKey = ByteString.CopyFrom(session.PublicKey),
                    SessionToken = ByteString.CopyFrom(session.Token.ToByteArray())
                };
            }
            catch (Exception)
            {
                return new ECDHPublicKeyResponse { Success = false, ErrorCode = (int)ErrorCode.EncryptionFailed };
            }
        }

        /// <summary>
        /// The session the request's token names; UnauthorizedAccessException when there is none.
        /// </summary>
        protected RpcSession GetRequestSession(EncryptedRequest request)
        {
            var token = new Guid(request.SessionToken.ToByteArray());
            lock (Sessions)
            {
                if (Sessions.TryGetValue(token, out var session))
                {
                    return session;
                }
            }
            throw new UnauthorizedAccessException($"No session for token {token}.");
        }

        protected void RefreshRpcSession(RpcSession session) => session.Refresh();

        protected static T DecodeRequest<T>(EncryptedRequest request, RpcSession session) where T : JsonMessage =>
            JsonMessage.FromJson<T>(session.DecryptRequest(request));

        protected static EncryptedResponse EncodeResponse<T>(T message, RpcSession session) where T : JsonMessage =>
            session.EncryptResponse(message.ToJsonBytes());

        protected static EncryptedResponse MakeEncryptedFailure(ErrorCode errorCode) =>
            new EncryptedResponse { ErrorCode = (int)errorCode };

        protected static EncryptedResponse MakeEncryptedFailure(RpcResult result) => MakeEncryptedFailure(result.ErrorCode);

        protected static EmptyResponse MakeEmptySuccess() => new EmptyResponse();

        protected static EmptyResponse MakeEmptyFailure(ErrorCode errorCode) =>
            new EmptyResponse { ErrorCode = (int)errorCode };

        protected static EmptyResponse MakeEmptyFromRpcResult(RpcResult result) =>
            new EmptyResponse { ErrorCode = (int)result.ErrorCode, ErrorDetails = result.ErrorDetails ?? string.Empty };
    }
}
