/*
 * Server-side counterpart of the lazy client interceptor. The factory runs on the first request,
 * and the node it returns first gets the recorded terminal and then the recorded next interceptor.
 * Every request after that goes to that node.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interceptors.Internal
{
  internal class LazyServerInterceptor : IServerInterceptor
  {
    private readonly Func<IServerInterceptor> _factory;
    
    private IServerInterceptor _interceptor;
    private IServerInterceptor _node;
    private object _nodeLock = new object();
    private IServer _terminal;

    public LazyServerInterceptor(Func<IServerInterceptor> interceptorFactory)
    {
      _factory = interceptorFactory;
    }

    public IpcResponse ExecuteRequest(IpcRequest request) => GetNode().ExecuteRequest(request);

    public Task<IpcResponse> ExecuteRequestAsync(IpcRequest request) => GetNode().ExecuteRequestAsync(request);

    /// <summary>
    /// Only records the link. Once GetNode has built the node, further Chain or Terminate calls
    /// change these fields but not the node.
    /// </summary>
    public IServerInterceptor Chain(IServerInterceptor interceptor) => _interceptor = interceptor;

    public void Terminate(IServer terminal) => _terminal = terminal;

    protected ITerminal GetNode() => LazyInitializer.EnsureInitialized(ref _node, ref _nodeLock, CreateNode);

    private IServerInterceptor CreateNode()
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
