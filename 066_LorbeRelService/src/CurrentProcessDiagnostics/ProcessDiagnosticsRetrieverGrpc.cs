/*
 * Reports the service process's CPU usage percentage and private memory over the IPC contract.
 * Each method calls the injected retriever synchronously and wraps the result in an
 * already-completed task.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.CurrentProcessMonitoring;
using LorbeRel.ServiceProxy.CurrentProcessDiagnostics;

namespace LorbeRel.Service.CurrentProcessDiagnostics;

/// <summary>
/// Forwards to IProcessDiagnosticsRetriever; values describe the service's own process, not the
/// client UI.
/// </summary>
public class ProcessDiagnosticsRetrieverGrpc(IProcessDiagnosticsRetriever processInfo)
    : IGrpcService<IProcessDiagnosticsRetrieverGrpc>, IProcessDiagnosticsRetrieverGrpc
{
    private readonly IProcessDiagnosticsRetriever _processInfo = processInfo;

    public Task<int> GetCurrentProcessCpuUsagePercentage()
    {
        // The retriever call runs on the calling thread before Task.FromResult is reached, so the
        // caller gets a task only after the reading has been taken.
        return Task.FromResult(_processInfo.GetCurrentProcessCpuUsagePercentage());
    }

    public Task<int> GetCurrentProcessPrivateMemoryMB()
    {
        return Task.FromResult(_processInfo.GetCurrentProcessPrivateMemoryMB());
    }
}
