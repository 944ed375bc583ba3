/*
 * Reports this process's private memory in megabytes and its CPU usage in percent.
 */
namespace LorbeRel.Core.Interfaces.CurrentProcessMonitoring
{
    public interface IProcessDiagnosticsRetriever
    {
        int GetCurrentProcessPrivateMemoryMB();
        int GetCurrentProcessCpuUsagePercentage();
    }
}
