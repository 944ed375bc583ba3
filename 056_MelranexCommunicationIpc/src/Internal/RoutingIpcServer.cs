/*
 * Runs a routing gRPC service on a named-pipe channel and keeps a table of client sessions keyed
 * by Guid. The constructor starts the server immediately. Calls are forwarded to the
 * OnExecuteRequest delegate, which can be set or replaced at any time. Every session method takes
 * the same lock. The byte[] overloads convert the token to a Guid and call the Guid overloads
 * while already holding the lock; C# locks are reentrant, so this nesting does not deadlock.
 */
using Grpc.Core;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Routing.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Internal
{
    internal class RoutingIpcServer : IpcServerBase
    {
        private readonly object _lock = new object();

        public RoutingIpcServer(string channel) : base(channel)
        {
            // The server is started before the constructor returns, so OnExecuteRequest may still
            // be null when the first calls arrive.
            this.StartServer();
        }

        public Func<RoutableIpcRequest, Task<RoutableIpcResponse>> OnExecuteRequest { get; set; }

        private Task<RoutableIpcResponse> InvokeExecuteRequest(RoutableIpcRequest request)
        {
            // Both a missing delegate and a delegate returning a null task yield a completed
            // MethodNotFoundOnServer response.
            return this.OnExecuteRequest?.Invoke(request) ?? FailTask(ErrorCode.MethodNotFoundOnServer);
        }

        protected override void BindService(ServiceBinderBase serviceBinder)
        {
            RoutingIpcService.BindService(serviceBinder, new GrpcRoutingIpcServer(this));
        }

        protected override bool VerifyNewClientConnection(int pid, string clientProcess)
        {
            // Every connecting client is accepted regardless of pid or process name.
            return true;
        }

        private Task<RoutableIpcResponse> ExecuteRequest(RoutableIpcRequest request, ServerCallContext context)
        {
            return this.InvokeExecuteRequest(request);
        }

        public RpcSession CreateNewSession(byte[] clientPublicKey)
        {
            lock (_lock)
            {
                RpcSession newSession = RpcSession.Create(clientPublicKey);
                // Dictionary.Add throws on a duplicate token, so a token collision surfaces as an
                // exception instead of replacing a session.
                this.Sessions.Add(newSession.Token, newSession);
                return newSession;
            }
        }

        public RpcSession GetSession(byte[] sessionToken)
        {
            lock (_lock)
            {
                // The Guid constructor requires exactly 16 bytes; any other length throws
                // ArgumentException.
                Guid sessionId = new Guid(sessionToken);
                return this.GetSession(sessionId);
            }
        }

        public RpcSession GetSession(Guid sessionId)
        {
            lock (_lock)
            {
                RpcSession session;
                if (this.Sessions.TryGetValue(sessionId, out session))
                {
                    return session;
                }

                // Unknown sessions give null rather than an exception, so callers must check for
                // null.
                return null;
            }
        }

        public void RemoveSession(byte[] sessionToken)
        {
            lock (_lock)
            {
                Guid sessionId = new Guid(sessionToken);
                this.RemoveSession(sessionId);
            }
        }

        public void RemoveSession(Guid sessionId)
        {
            lock (_lock)
            {
                // Removing a missing session is a no-op.
                if (this.Sessions.ContainsKey(sessionId))
                {
                    this.Sessions.Remove(sessionId);
                }
            }
        }

        public void ClearAllSessions()
        {
            lock (_lock)
            {
                this.Sessions.Clear();
            }
        }

        public bool IsSessionValid(byte[] sessionToken)
        {
            lock (_lock)
            {
                Guid sessionId = new Guid(sessionToken);
                return this.IsSessionValid(sessionId);
            }
        }

        public bool IsSessionValid(Guid sessionId)
        {
            lock (_lock)
            {
                // Validity is only presence in the table; nothing else about the session is
                // checked.
                return this.Sessions.ContainsKey(sessionId);
            }
        }

        #region Custom<->Grpc converters and invokers
        private static RoutableIpcResponse Fail(ErrorCode errorCode)
        {
            // Only the code is set; the payload is left at its default.
            return new RoutableIpcResponse
            {
                Code = (int)errorCode
            };
        }

        private static Task<RoutableIpcResponse> FailTask(ErrorCode errorCode)
        {
            return Task.FromResult(Fail(errorCode));
        }
        #endregion

        private class GrpcRoutingIpcServer : RoutingIpcService.RoutingIpcServiceBase
        {
            private readonly RoutingIpcServer _parent;

            public GrpcRoutingIpcServer(RoutingIpcServer parent)
            {
                this._parent = parent;
            }

            public override Task<RoutableIpcResponse> ExecuteRequest(RoutableIpcRequest request, ServerCallContext context)
            {
                // Forwards to the private ExecuteRequest; the nested class can reach it because it
                // is declared inside RoutingIpcServer.
                return this._parent.ExecuteRequest(request, context);
            }
        }
    }
}
