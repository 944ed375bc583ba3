/*
 * Declares one asynchronous notification sent when the service stops.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Models.VpnProxy
{
    public interface IServiceStatusNotifierGrpc
    {
        Task NotifyOnServiceStop();
    }
}
