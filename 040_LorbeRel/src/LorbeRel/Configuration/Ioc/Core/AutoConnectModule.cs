/*
 * Registers the auto-connect and auto-disconnect services, their persisted settings, the connect
 * permission check, the prompts and message boxes, and the startup auto-connect settings with the
 * Autofac container. Each entry maps an implementation to the interface that consumers resolve.
 * Autofac creates components when they are first resolved, so the order of these calls sets no
 * construction order.
 */
using Autofac;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Application.Services.AutoDisconnect;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.AutoDisconnector;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core;

internal class AutoConnectModule : Module
{
    /// <summary>
    /// Autofac calls Load when this module is registered on a ContainerBuilder, and every mapping
    /// below goes into that builder.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<AutoConnectPersistedSettings, IAutoConnectPersistedSettings>();
        builder.Singletons()
            .Add<AutoDisconnector, IAutoDisconnector>();
        // These entries pass null and true to the Add extension, while the plain entries around
        // them use its defaults, so those arguments are what set the two kinds of registration
        // apart.
        builder.Singletons()
            .Add<AutoConnectResolver, IAutoConnectResolver>(null, true);
        builder.Singletons()
            .Add<AutoConnectManager, IAutoConnectManager>(null, true);
        builder.Singletons()
            .Add<AutoConnector, IAutoConnector>(null, true);

        // Each Singletons() call starts a new chain, and the grouped block below shows that one
        // chain also takes several Add calls in a row.
        builder.Singletons()
            .Add<UiConnectionParametersBuilder, IUiConnectionParametersBuilder>();

        // The connect gate the connector asks, the auto-connect settings changer (also a handler of
        // the auto-connect turn-off requests) and the protocol prompt it shows.
        builder.Singletons()
            .Add<LorbeRel.Application.Core.Services.AutoConnect.ConnectionPermissionChecker, IConnectionPermissionChecker>()
            .Add<AutoConnectSettingManager, IAutoConnectSettingManager>(null, true)
            .Add<LorbeRel.Application.UIServices.MessageBoxes.AutoConnectProtocolPromptService, IAutoConnectProtocolPromptService>();

        builder.Singletons()
            .Add<AutoConnectOnUntrustedWifiMessageBoxes, IAutoConnectOnUntrustedWifiMessageBoxes>();

        // connect on startup (the security score's auto-connect feature, the startup setting)
        builder.Singletons()
            .Add<LorbeRel.Application.Core.Services.Settings.AutoConnectOnStartupSettingsManager, LorbeRel.Core.Interfaces.Settings.IAutoConnectOnStartupManager>();
    }
}
