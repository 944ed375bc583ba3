using System;
using Melranex.Communication.Ipc.Chaining.Builders.Abstract;
using Melranex.Communication.Ipc.Chaining.Interceptors.Internal;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Chaining.Transport;

namespace Melranex.Communication.Ipc.Chaining.Routing.Builders
{
  public class ChainableRoutingIpcServerBuilder
      : ChainBuilderBase<GrpcTransportServer, IServerInterceptor, IServer>
  {
    private readonly string _channel;
    private int _threadPoolSize = 4;

    public ChainableRoutingIpcServerBuilder(string channel)
    {
      _channel = channel;
    }

    /// <summary>
    /// The value is read only when BuildInstance runs, so it must be set before building. It is not
    /// checked here, and the default is 4.
    /// </summary>
    public ChainableRoutingIpcServerBuilder SetThreadPoolSize(int numberOfThreads)
    {
      _threadPoolSize = numberOfThreads;
      return this;
    }

    protected override GrpcTransportServer BuildInstance() => new(_channel, _threadPoolSize);

    protected override IServerInterceptor
        BuildInterceptorFromFactory(Func<IServerInterceptor> interceptorFactory)
        => new LazyServerInterceptor(interceptorFactory);

    protected override IServer
        BuildTerminalFromFactory(Func<IServer> terminalFactory)
        => new LazyServerTerminal(terminalFactory);
  }
}
