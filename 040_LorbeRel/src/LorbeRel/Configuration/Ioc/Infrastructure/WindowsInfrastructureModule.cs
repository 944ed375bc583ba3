/*
 * Registers Windows-specific infrastructure with Autofac: session and action clients, process
 * launching, system restart, service-channel status, pipe availability and life-cycle handling,
 * registry access, OS information and file-signature checks. Each entry maps an implementation to
 * the interface consumers resolve, and Autofac creates the object on first resolve rather than in
 * this order.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Actions;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Restart;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Interfaces.Session;
using Liberation.OS;
using Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Infrastructure.Windows.ActionSourcing;
using LorbeRel.Infrastructure.Windows.Processes;
using LorbeRel.Infrastructure.Windows.Restart;
using LorbeRel.Infrastructure.Windows.Restart.System;
using LorbeRel.Infrastructure.Windows.ServiceChannelStatus;
using LorbeRel.Infrastructure.Windows.Session;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Interfaces.Shell;

namespace LorbeRel.Configuration.Ioc.Infrastructure;

internal class WindowsInfrastructureModule : Module
{
    /// <summary>
    /// Autofac calls Load when this module is registered, and each mapping goes into the builder it
    /// is given.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<SessionManagerClient, ISessionManagerClient>();

        builder.Singletons()
            .Add<ActionsManagerClient, IActionsManagerClient>();

        builder.Singletons()
            .Add<MelranexProcessLauncher, IMelranexProcessLauncher>();

        builder.Singletons()
            .Add<SystemRestartService, ISystemRestartService>();

        // This is the only entry in the module that passes null and true to Add; every other entry
        // uses the extension's defaults.
        builder.Singletons()
            .Add<ServiceChannelStatusClient, IServiceChannelStatusClient>(null, true);

        // The pipe availability checker and the life-cycle manager are chained on one Singletons()
        // call.
        builder.Singletons()
            .Add<PipeAvailabilityChecker2, IPipeAvailabilityChecker2>()
            .Add<LifeCycleManager, ILifeCycleManager>();

        builder.Singletons()
            .Add<WindowsRegistryManager, IRegistryManager>();

        builder.Singletons()
            .Add<OsInfoRetriever, IOsInfoRetriever>();

        // Authenticode checks of a file against the expected certificate (refused where
        // Windows can't check them) and a file's signer and checksum, for the Firefox relaunch and
        // the interactive update's installer.
        builder.Singletons()
            .Add<LorbeRel.Infrastructure.Windows.Certificates.FileSigningValidatorAdapter, LorbeRel.Infrastructure.Windows.Certificates.IFileSigningValidator>()
            .Add<LorbeRel.Infrastructure.Windows.Certificates.FileSigningManager, LorbeRel.Infrastructure.Windows.Certificates.IFileSigningManager>()
            .Add<LorbeRel.Infrastructure.Windows.Certificates.FileSigningValidatorWrapper, LorbeRel.Core.Interfaces.Certificates.IFileSigningValidatorWrapper>();
    }
}
