namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    public interface IServerInterceptor : ITerminal, IChainable<IServerInterceptor, IServer>
    {
    }
}
