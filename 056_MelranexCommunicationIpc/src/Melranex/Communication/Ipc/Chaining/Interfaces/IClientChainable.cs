namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// The head of a client chain.
    /// </summary>
    public interface IClientChainable : IChainable<IClientInterceptor, ITransportClient>
    {
    }
}
