/*
 * Declares async probing flows for the VPN-connected and VPN-disconnected states, each told which
 * ExecutionTrigger started it.
 */
using LorbeRel.Infrastructure.NetworkProbing.Analytics;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkProbing
{
    public interface INetworkProbing
    {
        Task VpnDisconnectedProbingFlow(ExecutionTrigger executionTrigger);

        Task VpnConnectedProbingFlow(ExecutionTrigger executionTrigger);
    }
}
