/*
 * Specialises the chain builder for clients: the chain head is a ClientChainableSessionManager,
 * and interceptor or transport factories are not called here but are passed to
 * LazyClientInterceptor and LazyClientTerminal wrappers.
 */
using System;

using Melranex.Communication.Ipc.Chaining.Builders.Abstract;
using Melranex.Communication.Ipc.Chaining.Encryption;
using Melranex.Communication.Ipc.Chaining.Interceptors.Internal;
using Melranex.Communication.Ipc.Chaining.Interfaces;

namespace Melranex.Communication.Ipc.Chaining.Builders
{
    public class ClientSessionManagerBuilder : ChainBuilderBase<ClientChainableSessionManager, IClientInterceptor, ITransportClient>
    {
        /// <summary>
        /// Each Build gets a new head, so a session cached on an earlier head is not carried over.
        /// </summary>
        protected override ClientChainableSessionManager BuildInstance()
        {
            return new ClientChainableSessionManager();
        }

        protected override IClientInterceptor BuildInterceptorFromFactory(Func<IClientInterceptor> interceptorFactory)
        {
            return new LazyClientInterceptor(interceptorFactory);
        }

        protected override ITransportClient BuildTerminalFromFactory(Func<ITransportClient> terminalFactory)
        {
            return new LazyClientTerminal(terminalFactory);
        }
    }
}
