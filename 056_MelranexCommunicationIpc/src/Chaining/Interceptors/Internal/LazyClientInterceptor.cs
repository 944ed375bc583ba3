/*
 * Stands in for an interceptor until the first request. Chain and Terminate only record the next
 * link and the terminal. The first call builds the real interceptor from the factory, hands it
 * those recorded links and forwards every call to it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors.Internal
{
  internal class LazyClientInterceptor : IClientInterceptor
  {
    private readonly Func<IClientInterceptor> _factory;
    
    private IClientInterceptor _interceptor;
    private IClientInterceptor _node;
    private object _nodeLock = new object();
    private ITransportClient _terminal;

    public LazyClientInterceptor(Func<IClientInterceptor> interceptorFactory)
    {
      _factory = interceptorFactory;
    }

    public IpcResponse ExecuteRequest(IpcRequest request) => GetNode().ExecuteRequest(request);

    public Task<IpcResponse> ExecuteRequestAsync(IpcRequest request) => GetNode().ExecuteRequestAsync(request);

    /// <summary>
    /// Returns its argument so a builder can keep chaining. A link recorded after the first request
    /// never reaches the node that was already built.
    /// </summary>
    public IClientInterceptor Chain(IClientInterceptor interceptor) => _interceptor = interceptor;

    public void Terminate(ITransportClient terminal) => _terminal = terminal;

    /// <summary>
    /// The lock object makes CreateNode run only once, even when first requests race on several
    /// threads.
    /// </summary>
    protected ITerminal GetNode() => LazyInitializer.EnsureInitialized(ref _node, ref _nodeLock, CreateNode);

    private IClientInterceptor CreateNode()
    {
      var node = _factory();
      if (_terminal is not null)
      {
        node.Terminate(_terminal);
      }

      if (_interceptor is not null)
      {
        node.Chain(_interceptor);
      }

      return node;
    }
  }
}
