using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// The end of a server chain: runs the request. Servers answer asynchronously; a synchronous
    /// call waits for that answer.
    /// </summary>
    public interface IServer : ITerminal
    {
        IpcResponse ITerminal.ExecuteRequest(IpcRequest request) => ExecuteRequestAsync(request).GetAwaiter().GetResult();
    }
}
