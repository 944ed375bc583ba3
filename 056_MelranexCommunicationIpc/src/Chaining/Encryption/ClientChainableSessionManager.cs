/*
 * Sits at the head of a client chain and caches one encryption session, creating it on first use
 * by sending a key-exchange request down the chain. GetSession and GetSessionAsync return the
 * cached session when there is one and otherwise build one through RpcSession, using the nested
 * exchange object, which sends the client's public key as the payload and reads the server's
 * reply. ClearSession drops the cache so the next call exchanges keys again. Chain or Terminate
 * must be called first, because both getters refuse to run without a next node.
 */
using System;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Chaining.Encryption.Interfaces;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Encryption
{
    public class ClientChainableSessionManager : IClientSessionManager, IClientChainable
    {
        /// <summary>
        /// Adapts the next chain node to the key-exchange interfaces; the method string it sends
        /// must match the one the server interceptor checks for.
        /// </summary>
        private class SessionKeyExchange : ISessionKeyExchange, ISessionKeyAsyncExchange
        {
            private readonly ITerminal _terminal;

            public SessionKeyExchange(ITerminal terminal)
            {
                _terminal = terminal;
            }

            public KeyExchangeResult ExchangeSessionKeys(byte[] publicKeyBytes)
            {
                var request = new IpcRequest
                {
                    Method = $"{typeof(ISessionKeyAsyncExchange).FullName}:ExchangeSessionKeys",
                    Payload = publicKeyBytes
                };

                var response = _terminal.ExecuteRequest(request);
                // Expects the server to return the new session token as Base64Url text in the
                // Session header; the decoded bytes become the token in the result, alongside the
                // error code and the server's response bytes.
                var token = Core.Utils.Base64Url.Decode(response.Headers["Session"]);

                return ObjectFactory.CreateInstance<KeyExchangeResult>(response.ErrorCode, response.Response, token);
            }

            public async Task<KeyExchangeResult> ExchangeSessionKeysAsync(byte[] publicKeyBytes)
            {
                var request = new IpcRequest
                {
                    Method = $"{typeof(ISessionKeyAsyncExchange).FullName}:ExchangeSessionKeys",
                    Payload = publicKeyBytes
                };

                var response = await _terminal.ExecuteRequestAsync(request);
                var token = Core.Utils.Base64Url.Decode(response.Headers["Session"]);

                return ObjectFactory.CreateInstance<KeyExchangeResult>(response.ErrorCode, response.Response, token);
            }
        }

        private RpcSession _session;

        private ITerminal _next;

        public RpcSession GetSession()
        {
            ThrowIfNoTerminal();

            /*
             * Acquires a mutual session with the server.
             * If no mutual keys exist already, perform a key exchange.
             */
            return _session ?? AcquireSession();
        }

        public async Task<RpcSession> GetSessionAsync()
        {
            ThrowIfNoTerminal();

            /*
             * Acquires a mutual session with the server.
             * If no mutual keys exist already, perform a key exchange.
             */
            return _session ?? await AcquireSessionAsync();
        }

        public void ClearSession()
        {
            // Only forgets the cached session; the next GetSession performs a fresh exchange,
            // which is how the encryption interceptor recovers from an InvalidToken reply.
            _session = null;
        }

        public IClientInterceptor Chain(IClientInterceptor interceptor)
        {
            _next = interceptor;
            return interceptor;
        }

        public void Terminate(ITransportClient terminal)
        {
            _next = terminal;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void ThrowIfNoTerminal()
        {
            // Fires when neither Chain nor Terminate has set a next node.
            if (_next == null)
                throw new ArgumentNullException(nameof(_next));
        }

        private RpcSession AcquireSession()
        {
            _session = RpcSession.Create(new SessionKeyExchange(_next));
            return _session;
        }

        private async Task<RpcSession> AcquireSessionAsync()
        {
            _session = await RpcSession.CreateAsync(new SessionKeyExchange(_next));
            return _session;
        }
    }
}
