/*
 * Exposes enabling and disabling the threat protection firewall rules over the IPC gRPC layer by
 * forwarding to IThreatProtectionWFPControl.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.ThreatProtection;

namespace LorbeRel.Service.ThreatProtection;

public sealed class ThreatProtectionWFPGrpc : IGrpcService<IThreatProtectionWFPGrpc>,
    IThreatProtectionWFPGrpc
{
    private readonly IThreatProtectionWFPControl _wfpControl;

    public ThreatProtectionWFPGrpc(IThreatProtectionWFPControl wfpControl)
    {
        _wfpControl = wfpControl;
    }

    public async Task<bool> EnableThreatProtectionWFPRule()
    {
        // Task.Run with an async delegate unwraps to the inner task, so the result is
        // EnableWFPRule's boolean, computed off the caller's thread.
        return await Task.Run(_wfpControl.EnableWFPRule);
    }

    public async Task DisableThreatProtectionWFPRule()
    {
        await Task.Run(_wfpControl.DisableWFPRule);
    }
}
