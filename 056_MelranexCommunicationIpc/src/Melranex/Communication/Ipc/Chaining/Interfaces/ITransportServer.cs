namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// The head of a server chain: receives requests from the transport.
    /// </summary>
    public interface ITransportServer : IChainable<IServerInterceptor, IServer>
    {
    }
}
