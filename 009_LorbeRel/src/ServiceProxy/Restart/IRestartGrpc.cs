/*
 * Asks the service to restart after an update and returns a boolean result.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Restart
{
    public interface IRestartGrpc
    {
        Task<bool> RestartAfterUpdate();
    }
}
