using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces;
using LorbeRel.ServiceProxy.CurrentProcessDiagnostics;

namespace LorbeRel.Service.CurrentProcessDiagnostics;

/// <summary>
/// Forwards to IProcessInformationService; values describe the service's own process, not the
/// client UI.
/// </summary>
public class ProcessDiagnosticsRetrieverGrpc(IProcessInformationService processInfo)
    : IGrpcService<IProcessDiagnosticsRetrieverGrpc>, IProcessDiagnosticsRetrieverGrpc
{
    private readonly IProcessInformationService _processInfo = processInfo;

    public Task<int> GetCurrentProcessCpuUsagePercentage()
    {
        return _processInfo.GetCurrentProcessCpuUsagePercentage();
    }

    /// <summary>
    /// Reports private memory in whole megabytes, as an int.
    /// </summary>
    public Task<int> GetCurrentProcessPrivateMemoryMB()
    {
        return _processInfo.GetCurrentProcessPrivateMemoryMB();
    }
}
