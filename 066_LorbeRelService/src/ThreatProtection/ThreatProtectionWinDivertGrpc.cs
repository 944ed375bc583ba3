/*
 * Exposes WinDivert detection, the installed driver's descriptor and its install directory over
 * the IPC gRPC layer, forwarding to IThreatProtectionWinDivertControl.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Models.WinDivert;
using LorbeRel.ServiceProxy.ThreatProtection;
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Service.ThreatProtection;

public sealed class ThreatProtectionWinDivertGrpc : IGrpcService<IThreatProtectionWinDivertGrpc>,
    IThreatProtectionWinDivertGrpc
{
    private readonly IThreatProtectionWinDivertControl _winDivertControl;

    public ThreatProtectionWinDivertGrpc(IThreatProtectionWinDivertControl winDivertControl)
    {
        _winDivertControl = winDivertControl;
    }

    public Task<WinDivertType> DetectWinDivert()
    {
        // Each call runs synchronously on the caller's thread and wraps the value in a completed
        // task, unlike the Task.Run forwarding in the other gRPC classes here.
        return Task.FromResult(_winDivertControl.DetectWinDivert());
    }

    public Task<ServiceDescriptor> GetInstalledWinDivert()
    {
        return Task.FromResult(_winDivertControl.GetInstalledWinDivert());
    }

    public Task<string> GetInstallDirectory()
    {
        return Task.FromResult(_winDivertControl.GetInstallDirectory());
    }
}
