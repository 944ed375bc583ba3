using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// Represents a chainable interceptor object
    /// </summary>
    /// <typeparam name="TInterceptor">Interceptor type</typeparam>
    /// <typeparam name="TTerminal">Terminal type</typeparam>
    public interface IChainable<TInterceptor, TTerminal> : IChainable
        where TInterceptor : IChainable where TTerminal : ITerminal
    {
        /// <summary>
        /// Chains an interceptor
        /// </summary>
        /// <param name="interceptor">Interceptor to chain</param>
        TInterceptor Chain(TInterceptor interceptor);

        /// <summary>
        /// Terminates the interceptors chain and handle the request
        /// </summary>
        /// <param name="terminal">Terminal object to use for handling the request</param>
        void Terminate(TTerminal terminal);
    }


}
