using System.Threading.Tasks;
using Melranex.Communication.UpdateService.Interfaces;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

/// <summary>
/// Holds the one registered connection to the update service; null client when it can't be reached.
/// </summary>
public interface IUpdateServiceClientSessionManager
{
    Task<IUpdateServiceIpcClient?> GetUpdaterServiceIpcClient();

    void CloseSession();
}
