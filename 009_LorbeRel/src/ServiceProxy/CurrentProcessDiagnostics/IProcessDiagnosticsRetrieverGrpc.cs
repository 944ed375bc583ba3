/*
 * Declares asynchronous calls reporting the current process's private memory in megabytes and CPU
 * usage percentage.
 */
namespace LorbeRel.ServiceProxy.CurrentProcessDiagnostics
{
    public interface IProcessDiagnosticsRetrieverGrpc
    {
        Task<int> GetCurrentProcessPrivateMemoryMB ();
        Task<int> GetCurrentProcessCpuUsagePercentage ();
    }
}
