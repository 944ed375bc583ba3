/*
 * Wires the update subsystem into Autofac: the update-service session and connection, product
 * registration and info, restart handling, version checks, deprecation handling, release notes and
 * update notifications. The registrations fall into a first singleton group, a transient group and
 * a final singleton group for the sandbox updater. Each Add names a class, and some also name an
 * interface as a second type argument. The three settings entries pass no arguments, while every
 * other call passes null and three flags, the last always false.
 */
using Autofac;
using LorbeRel.Application.Handlers;
using LorbeRel.Application.Services.Notifications.Analytics;
using LorbeRel.Application.Services.Resiliency.VersionCheck;
using LorbeRel.Application.Services.Updates;
using LorbeRel.Application.Services.Updates.Handlers.Notifications;
using LorbeRel.Application.Services.Updates.Handlers.Restart;
using LorbeRel.Application.Services.Updates.Utils;
using LorbeRel.Application.UIServices.Update;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Infrastructure.Windows.Updater;
using LorbeRel.Infrastructure.Windows.Updater.Connection;
using LorbeRel.Infrastructure.Windows.Updater.Product;
using LorbeRel.Shared.Extensions.Autofac;
using Restarter.Client;

namespace LorbeRel.Configuration.Ioc;

/// <summary>
/// This module is public, unlike the internal view-model modules, so code outside this assembly can
/// register it.
/// </summary>
public class UpdaterModule : Module
{
    /// <summary>
    /// Load only adds registrations and resolves nothing. Its only ordering concern with other
    /// modules is Autofac's rule that the last registration of a service wins.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        // A registration's group follows from the helper that is called, so moving an entry into
        // the Transients() block changes which helper registers it.
        builder.Singletons()
            .Add<UpdateServiceClientSessionManager, IUpdateServiceClientSessionManager>(null, false, false, false)

            .Add<ProductRegistrator, IProductRegistrator>(null, false, false, false)

            .Add<ProductInfoProvider, IProductInfoProvider>(null, false, false, false)

            .Add<UpdateHandler>(null, true, false, false)

            .Add<UpdaterServiceHeartbeatChecker, IUpdaterServiceHeartbeatChecker>(null, false, false, false)

            .Add<BackgroundUpdateReminder>(null, true, false, false)

            .Add<RestarterClient>(null, true, false, false)
            .Add<AppRestartNavigationHandler>(null, true, false, false)
            .Add<AppRestartHandler>(null, true, false, false)

            .Add<RestartStateProvider>(null, true, false, false)

            .Add<InteractiveUpdateLaunchHandler>(null, true, true, false)
            .Add<InitialUpdateChecker>(null, true, false, false)

            .Add<ServiceVersionProvider, IServiceVersionProvider>(null, true, false, false)
            .Add<AppVersionSynchronizer>(null, true, true, false)
            .Add<AppUpdateChecker, IAppUpdateChecker>(null, false, false, false)

            .Add<DeprecatedUpdateStateProvider, IDeprecatedUpdateStateProvider>(null, false, false, false)
            .Add<UpdateInfoDialogManager>(null, true, false, false)

            // General settings' update info, one instance for the page and the update
            // events it handles, and the icons it marks
            .Add<LorbeRel.Application.ViewModels.Settings.General.UpdateInfoViewModel>()
            .Add<LorbeRel.Application.ViewModels.Settings.General.SettingsIcon, BrareVan.LorbeRel.Shell.Abstractions.Settings.ISettingsIcon>()
            .Add<LorbeRel.Application.ViewModels.Settings.Account.AccountIconState, BrareVan.LorbeRel.Shell.Abstractions.Settings.IAccountIconState>();

        // This group holds the deprecation checker and updater, notification handlers,
        // release-notes reader, client facade, connection factory, analytics handler and UI
        // notifier.
        builder.Transients()
            .Add<DeprecationUpdateChecker>(null, true, false, false)
            .Add<DeprecatedAppUpdater>(null, true, false, false)
            .Add<UpdaterNotificationHandler>(null, true, false, false)
            .Add<UpdaterNotificationShowingStateHandler>(null, true, false, false)
            .Add<UpdateReleaseNotesReader, IUpdateReleaseNotesReader>(null, false, false, false)

            .Add<UpdateServiceClientFacade>(null, true, false, false)
            .Add<UpdateServiceConnectionFactory, IUpdateServiceConnectionFactory>(null, false, false, false)

            .Add<UpdaterAnalyticsHandler>(null, true, false, false)

            .Add<UiNotifier>(null, true, false, false);

        // the older sandbox updater, kept for the installer the deprecated-app screen runs
        // (InstallUpdate); one instance, since it subscribes to its communicator's events once.
        builder.Singletons()
            .Add<SandboxUpdatedCommunicator, LorbeRel.Core.Interfaces.Application.ISandboxUpdaterCommunicator<LorbeRel.Application.Services.Updates.Models.SandboxUpdateEventArgs>>(null, false, false, false)
            .Add<UpdateWithFallbackNotifier, IAppUpdateNotifier>(null, false, false, false)
            .Add<SandboxUpdater>(null, true, true, false);
    }
}
