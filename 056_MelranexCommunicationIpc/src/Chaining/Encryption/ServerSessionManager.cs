/*
 * Keeps server sessions in a thread-safe map keyed by their Guid token; lookups accept the token
 * as Guid, raw bytes or Base64Url text, and each form is converted and passed on to the next.
 */
using System;
using System.Collections.Concurrent;

using Melranex.Communication.Ipc.Chaining.Encryption.Interfaces;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Utils;

namespace Melranex.Communication.Ipc.Chaining.Encryption
{
    public class ServerSessionManager : IServerSessionManager
    {
        private readonly ConcurrentDictionary<Guid, RpcSession> _sessions = new ConcurrentDictionary<Guid, RpcSession>();

        public bool TryGetSession(byte[] sessionToken, out RpcSession session)
        {
            // The Guid constructor needs exactly 16 bytes and throws otherwise, so a malformed
            // token raises instead of returning false.
            var guid = new Guid(sessionToken);
            return TryGetSession(guid, out session);
        }

        public bool TryGetSession(string sessionToken, out RpcSession session)
        {
            var tokenBytes = Base64Url.Decode(sessionToken);
            return TryGetSession(tokenBytes, out session);
        }

        public bool TryGetSession(Guid sessionId, out RpcSession session)
        {
            return _sessions.TryGetValue(sessionId, out session);
        }

        public RpcSession CreateSession(byte[] clientPublicKey)
        {
            var session = RpcSession.Create(clientPublicKey);
            // If the token is already stored, TryAdd keeps the existing entry; the new session is
            // still returned.
            _sessions.TryAdd(session.Token, session);
            return session;
        }
    }
}
