using System.Threading.Tasks;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Interfaces;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

/// <summary>
/// Builds the update service client, its session and the product server events arrive on.
/// </summary>
public interface IUpdateServiceConnectionFactory
{
    IUpdateServiceIpcClient? CreateClient();

    Task<RpcSession> CreateSession(IUpdateServiceIpcClient client);

    IProductIpcServer CreateServer(RpcSession session);
}
