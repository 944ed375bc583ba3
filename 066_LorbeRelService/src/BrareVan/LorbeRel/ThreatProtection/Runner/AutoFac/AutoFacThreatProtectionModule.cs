using Autofac;
using Melranex.Communication.Ipc.AutoFac;
using LorbeRel.Service.ThreatProtection;
using LorbeRel.Shared.Extensions.Autofac;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;

/// <summary>
/// Registers the service's Threat Protection pieces: the Windows service it runs, the WFP rule and
/// WinDivert controls, and their IPC services.
/// </summary>
public class AutoFacThreatProtectionModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<ServiceControllerWrapper, IServiceControllerWrapper>()
            .Add<ThreatProtectionWindowsService, IThreatProtectionWindowsService>()
            .Add<ThreatProtectionWFPControl>(asImplementedInterfaces: true)
            .Add<ThreatProtectionWinDivertControl, IThreatProtectionWinDivertControl>();

        builder.RegisterGrpcServiceType<ThreatProtectionGrpc>();
        builder.RegisterGrpcServiceType<ThreatProtectionWFPGrpc>();
        builder.RegisterGrpcServiceType<ThreatProtectionWinDivertGrpc>();
    }
}
