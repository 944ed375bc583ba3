/*
 * Contract for monitoring process diagnostics under a cancellation token and for reading low-level
 * memory usage statistics.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CurrentProcessMonitoring;

public interface IProcessDiagnosticLogger
{
    public Task MonitorDiagnostics(CancellationToken ct);

    public Task<ProcessMemoryStats> GetLowLevelMemoryUsage();
}
