using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Messages.EvriLix;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.DeepLink;

/// <summary>
/// Sends each lorberel:// command the app has an action for (the links its notifications build, from
/// the action center, the in-app list or a second start) to that action: settings tabs through
/// OpenSettings, the main screen's tabs through navigation, the other commands through their
/// message or service. The sign-in link is DeepLinkLoginHandler's; other commands are left.
/// </summary>
public class DeepLinkCommandHandler : IEventHandler<DeepLinkCalled>
{
    // The dark web monitor's breach link names its address in this query parameter.
    private const string EmailParameter = "email";
    private const string BreachesCommand = "darkwebmonitorbreaches";

    private readonly IEventFacade _eventFacade;
    private readonly Lazy<INavigator> _navigator;
    private readonly Lazy<INavigationService> _navigationService;
    private readonly Lazy<IVpnConnectionController> _vpnConnectionController;
    private readonly Lazy<ILifeCycleManager> _lifeCycleManager;
    private readonly ILogger<DeepLinkCommandHandler> _logger;

    public DeepLinkCommandHandler(
        IEventFacade eventFacade,
        Lazy<INavigator> navigator,
        Lazy<INavigationService> navigationService,
        Lazy<IVpnConnectionController> vpnConnectionController,
        Lazy<ILifeCycleManager> lifeCycleManager,
        ILogger<DeepLinkCommandHandler> logger)
    {
        _eventFacade = eventFacade;
        _navigator = navigator;
        _navigationService = navigationService;
        _vpnConnectionController = vpnConnectionController;
        _lifeCycleManager = lifeCycleManager;
        _logger = logger;
    }

    public Task Handle(DeepLinkCalled deepLink, CancellationToken ct)
    {
        var command = deepLink.DeepLinkUri?.Host.ToLowerInvariant();
        _logger.LogInformation("Deep link command {Command}", command);
        return command switch
        {
            DeepLinksConsts.Settings => OpenSettings(SettingType.Settings, ct),
            DeepLinksConsts.GeneralSettings => OpenSettings(SettingType.General, ct),
            DeepLinksConsts.AutoconnectSettings or DeepLinksConsts.Autoconnect => OpenSettings(SettingType.Connection, ct, OpenSettingsActions.ShowAutoConnectSettings),
            DeepLinksConsts.SelectProtocol => OpenSettings(SettingType.ProtocolSettings, ct),
            DeepLinksConsts.DnsSettings => OpenSettings(SettingType.Connection, ct, OpenSettingsActions.ShowDnsSettings),
            DeepLinksConsts.KillSwitchSettings => OpenSettings(SettingType.Threat, ct),
            DeepLinksConsts.SplitTunnelingSettings => OpenSettings(SettingType.Routing, ct),
            DeepLinksConsts.AccountSettings => OpenSettings(SettingType.Account, ct),
            DeepLinksConsts.ReferralsSettings => OpenSettings(SettingType.ReferFriend, ct),
            DeepLinksConsts.EvriLix => _eventFacade.PublishAsync(new DisplayEvriLixTab(), ct),
            DeepLinksConsts.DedicatedIpFromNotificationBuy => _eventFacade.PublishAsync(new DedicatedIpBuyButtonClicked(), ct),
            DeepLinksConsts.Connect => _vpnConnectionController.Value.QuickConnectAsync(DeepLinksConsts.Connect),
            DeepLinksConsts.ThreatProtection => ShowTab(typeof(ViewModels.ThreatProtection.StartScreen.ThreatProtectionContainerViewModel)),
            DeepLinksConsts.MeshnetConst.Meshnet => _navigator.Value.NavigateToMeshnet(ct),
            DeepLinksConsts.MeshnetConst.MeshnetShowFileTransferHistory => _navigator.Value.NavigateToFileSharingHistory(ct),
            DeepLinksConsts.BreachScannerSettings => ShowBreachScanner(ct),
            BreachesCommand => ShowBreaches(HttpUtility.ParseQueryString(deepLink.DeepLinkUri!.Query)[EmailParameter], ct),
            DeepLinksConsts.CheckForUpdates => _eventFacade.PublishAsync(new CheckForUpdates(), ct),
            DeepLinksConsts.RestartApp => _lifeCycleManager.Value.Restart(),
            DeepLinksConsts.RestartService => _lifeCycleManager.Value.RestartService(),
            DeepLinksConsts.OpenApp => _eventFacade.PublishAsync(new ShowShell(), ct),
            _ => Task.CompletedTask,
        };
    }

    private Task OpenSettings(SettingType setting, CancellationToken ct, string action = "")
        => _eventFacade.PublishAsync(new OpenSettings(setting, action), ct);

    /// <summary>
    /// The main screen opens the tab of that type, as its activation with a tab does.
    /// </summary>
    private Task ShowTab(Type tab) => _navigationService.Value.NavigateTo("MainScreenTabViewModel", new TabActivationArgs(tab));

    /// <summary>
    /// The security score tab opens on its breach scanner screen, as its dark web monitor row's More options does.
    /// </summary>
    private async Task ShowBreachScanner(CancellationToken ct)
    {
        await ShowTab(typeof(Core.ViewModels.SecurityScore.SecurityScoreContainerViewModel));
        await _eventFacade.PublishAsync(new DisplayBreachScannerTabMessage(), ct);
    }

    /// <summary>
    /// The dark web monitor tab opens on the address's breaches, as its list's address does.
    /// </summary>
    private async Task ShowBreaches(string? email, CancellationToken ct)
    {
        await ShowTab(typeof(ViewModels.DarkWebMonitor.HostViewModel));
        await _eventFacade.PublishAsync(new ShowDarkWebMonitorTabsScreen(email ?? string.Empty), ct);
    }
}
