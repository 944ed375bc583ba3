/*
 * Defers building the transport client until the first request, then forwards every call to that
 * one instance. Lazy<T>'s default thread-safe mode runs the factory once; if the factory throws,
 * later calls rethrow the same exception.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors.Internal
{
  internal class LazyClientTerminal : ITransportClient
  {
    private readonly Lazy<ITerminal> _node;

    public LazyClientTerminal(Func<ITransportClient> terminalFactory)
    {
      _node = new(terminalFactory);
    }

    public IpcResponse ExecuteRequest(IpcRequest request) => _node.Value.ExecuteRequest(request);

    public Task<IpcResponse> ExecuteRequestAsync(IpcRequest request) => _node.Value.ExecuteRequestAsync(request);
  }
}
