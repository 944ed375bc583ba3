/*
 * Delays building the real server terminal until the first request, sync or async, then forwards
 * every call to that one instance.
 */
using System;
using System.Threading.Tasks;

using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors.Internal
{
    internal class LazyServerTerminal : IServer
    {
        private readonly Lazy<ITerminal> _node;

        public LazyServerTerminal(Func<IServer> terminalFactory)
        {
            // Lazy's default thread-safe mode runs the factory at most once, even when the first
            // requests arrive together.
            _node = new Lazy<ITerminal>(terminalFactory);
        }

        public IpcResponse ExecuteRequest(IpcRequest request)
        {
            return _node.Value.ExecuteRequest(request);
        }

        public Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            return _node.Value.ExecuteRequestAsync(request);
        }
    }
}
