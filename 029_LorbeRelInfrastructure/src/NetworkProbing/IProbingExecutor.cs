/*
 * Declares running the disconnected-flow or connected-flow probes, each returning a ProbingResult.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkProbing
{
    public interface IProbingExecutor
    {
        Task<ProbingResult> ExecuteDisconnectedFlowProbes();

        Task<ProbingResult> ExecuteConnectedFlowProbes();
    }
}
