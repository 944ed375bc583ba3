/*
 * Client-side contract for getting the current RpcSession, either synchronously or asynchronously,
 * and for clearing it.
 */
using System.Threading.Tasks;
using Grpc.Core;
using Melranex.Communication.Ipc.Core;

namespace Melranex.Communication.Ipc.Chaining.Encryption.Interfaces
{
    public interface IClientSessionManager
    {
        RpcSession GetSession();
        Task<RpcSession> GetSessionAsync();
        void ClearSession();
    }
}
