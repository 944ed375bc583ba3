using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core.Data;

namespace Melranex.Communication.Ipc.Chaining.Interfaces
{
    /// <summary>
    /// Represents an entity within a interceptors chain 
    /// that is able to handle take an request and return a response
    /// </summary>
    public interface ITerminal
    {
        /// <summary>
        /// Handles a <see cref="IpcRequest"/>
        /// </summary>
        /// <param name="request">Request to handle</param>
        /// <returns>The request response</returns>
        IpcResponse ExecuteRequest(IpcRequest request);

        /// <summary>
        /// Handles a <see cref="IpcRequest"/>
        /// </summary>
        /// <param name="request">Request to handle</param>
        /// <returns>Task that contains the request response</returns>
        Task<IpcResponse> ExecuteRequestAsync(IpcRequest request);
    }
}
