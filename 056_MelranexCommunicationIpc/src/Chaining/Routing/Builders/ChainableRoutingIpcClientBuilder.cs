using System;
using Melranex.Communication.Ipc.Chaining.Builders.Abstract;
using Melranex.Communication.Ipc.Chaining.Interceptors.Internal;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Chaining.Routing.Client;

namespace Melranex.Communication.Ipc.Chaining.Routing.Builders
{
  /// <summary>
  /// Wraps each factory in a lazy node, so interceptors and the transport are created on the first
  /// request, not at build time.
  /// </summary>
  public sealed class ChainableRoutingIpcClientBuilder : ChainBuilderBase
      <ChainableRoutingIpcClient, IClientInterceptor, ITransportClient>
  {
    protected override ChainableRoutingIpcClient BuildInstance() => new();

    protected override IClientInterceptor
        BuildInterceptorFromFactory(Func<IClientInterceptor> interceptorFactory)
        => new LazyClientInterceptor(interceptorFactory);

    protected override ITransportClient
        BuildTerminalFromFactory(Func<ITransportClient> terminalFactory)
        => new LazyClientTerminal(terminalFactory);
  }
}
