/*
 * Declares sending analytics for a probing result after VPN connect or disconnect, tagged with the
 * trigger that started the run.
 */
namespace LorbeRel.Infrastructure.NetworkProbing.Analytics
{
    public interface INetworkProbingAnalyticsSender
    {
        void SendVpnConnectedAnalytics(ProbingResult probingResult, ExecutionTrigger executionTrigger);

        void SendVpnDisconnectedAnalytics(ProbingResult probingResult, ExecutionTrigger executionTrigger);
    }
}
