/*
 * Asynchronous contract for sending split tunneling settings to the service and reading its
 * status.
 */
using LorbeRel.Core.SplitTunneling;
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.SplitTunneling
{
    public interface ISplitTunnelingGrpc
    {
        Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy settings);
        Task<SplitTunnelingStatus> GetSplitTunnelingStatus();
    }
}
