using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Utils
{
    /// <summary>
    /// Extension methods to help with various aspects of <see cref="RpcResult"/>. 
    /// </summary>
    public static class RpcResultExtensions
    {
        /// <summary>
        /// Takes the outcome of an Ipc call and packs it into an awaitable task.
        /// </summary>
        /// <param name="rpcResult">The <see cref="RpcResult"/> that should be wrapped in a task.</param>
        /// <returns>An awaitable <see cref="Task{TResult}"/> with the <see cref="RpcResult"/> as its result.</returns>
        public static Task<RpcResult> AsTask(this RpcResult rpcResult) => Task.FromResult(rpcResult);

        /// <summary>
        /// Takes the typed outcome of an Ipc call and packs it into an awaitable task.
        /// </summary>
        /// <typeparam name="T">The message type carried by the result.</typeparam>
        /// <param name="rpcResult">The <see cref="RpcResult{T}"/> that should be wrapped in a task.</param>
        /// <returns>An awaitable <see cref="Task{TResult}"/> with the <see cref="RpcResult{T}"/> as its result.</returns>
        public static Task<RpcResult<T>> AsTask<T>(this RpcResult<T> rpcResult) where T : JsonMessage => Task.FromResult(rpcResult);
    }
}
