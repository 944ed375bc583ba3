namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// The end of a client chain: sends the request to the server.
    /// </summary>
    public interface ITransportClient : ITerminal
    {
    }
}
