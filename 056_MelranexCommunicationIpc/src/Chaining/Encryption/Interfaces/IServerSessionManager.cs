/*
 * Server-side contract for looking up an RpcSession by token bytes, token string or Guid id, and
 * for creating one from a client public key.
 */
using System;
using Melranex.Communication.Ipc.Core;

namespace Melranex.Communication.Ipc.Chaining.Encryption.Interfaces
{
    public interface IServerSessionManager
    {
        bool TryGetSession(byte[] sessionToken, out RpcSession session);

        bool TryGetSession(string sessionToken, out RpcSession session);

        bool TryGetSession(Guid sessionId, out RpcSession session);

        RpcSession CreateSession(byte[] clientPublicKey);
    }
}
