/*
 * Registers the service's IPC layer. It sets up IPC logging, adds the threat protection Autofac
 * module, registers each gRPC service type, and then builds the IPC server on a pipe name that is
 * new on each run. The service list goes through the GrpcServices chain. The two Meshnet types are
 * registered directly, so MeshnetManagerTunnel can also be exposed as IMeshnetManagerTunnelGrpc.
 * BuildIpcServer comes last, after every service type is on the builder.
 */
using Autofac;
using Melranex.Communication.Ipc.AutoFac;
using BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Service.Actions;
using LorbeRel.Service.Certificates;
using LorbeRel.Service.CurrentProcessDiagnostics;
using LorbeRel.Service.Events;
using LorbeRel.Service.HelpDesk;
using LorbeRel.Service.FendaToWorker;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.NetworkAdapter;
using LorbeRel.Service.Restart;
using LorbeRel.Service.SelfHealing;
using LorbeRel.Service.ServiceChannelStatus;
using LorbeRel.Service.ServiceInfo;
using LorbeRel.Service.Session;
using LorbeRel.Service.SettingsService;
using LorbeRel.Service.SplitTunneling;
using LorbeRel.Service.Testing;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.Shared.Extensions.Autofac;
using System;

namespace LorbeRel.Service.Application.Modules;

internal class GrpcServicesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // This static setup runs each time this module's Load runs, before any of the
        // registrations below.
        RegisterIpcLoggerToInternalLogging.SetupLoggerAndIpcPipes();

        builder.Modules()
            .Add<AutoFacThreatProtectionModule>();

        builder.GrpcServices()
            .Add<WinServiceActionsGrpc>()
            .Add<WinServiceEventsGrpc>()
            .Add<WinServiceRestartGrpc>()
            .Add<SplitTunnelingGrpc>()
            .Add<FendaToWorkerGrpc>()
            .Add<CertificatesGrpc>()
            .Add<WinServiceSessionGrpc>()
            .Add<SelfHealingGrpc>()
            .Add<NetworkAdapterTypeTypeInformationGrpc>()
            .Add<ServiceVersionInformationGrpc>()
            .Add<ServiceCrashSimulatorGrpc>()
            .Add<ServiceChannelStatusManagerGrpc>()
            .Add<ProcessDiagnosticsRetrieverGrpc>()
            .Add<WinServiceSettingsGrpc>()
            .Add<WinServiceHelpDeskGrpc>()
            .Add<RemoteConfig.WinServiceRemoteConfigGrpc>();

        builder.RegisterGrpcServiceType<MeshnetGetDebugStatsGrpc>();
        // The IMeshnetManagerTunnelGrpc registration below resolves this same component, so that
        // interface follows this registration's lifetime.
        builder.RegisterGrpcServiceType<MeshnetManagerTunnel>();
        // The shutdown's MeshnetManagerTunnelDeinitializer turns Meshnet off through the served tunnel.
        builder.Register(c => c.Resolve<MeshnetManagerTunnel>()).As<IMeshnetManagerTunnelGrpc>();
        // A fresh GUID is made each time Load runs, so the pipe name differs between runs:
        // DraviRel\LorbeRel\LorbeRelService_ followed by the 36 GUID characters. No fixed constant
        // can match it.
        string uuid = Guid.NewGuid().ToString();
        builder.BuildIpcServer("DraviRel\\LorbeRel\\LorbeRelService_" + uuid, "", "LorbeRelService");
    }
}
