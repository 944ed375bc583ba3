namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    public interface IClientInterceptor : ITerminal, IChainable<IClientInterceptor, ITransportClient>
    {
    }
}
