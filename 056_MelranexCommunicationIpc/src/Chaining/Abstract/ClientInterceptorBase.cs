namespace Melranex.Communication.Ipc.Chaining.Abstract
{
    /// <summary>
    /// Base class for implementing client-side interceptors to the RPC request chain.
    /// 
    /// Abstracts away some implementations that can be inferred.
    /// </summary>
    public abstract class ClientInterceptorBase : InterceptorBase<Interfaces.IClientInterceptor,
        Interfaces.ITransportClient>,
        Interfaces.IClientInterceptor
    {
    }
}
