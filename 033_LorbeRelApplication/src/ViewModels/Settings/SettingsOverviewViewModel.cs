/*
 * Builds the settings tab list once, on initialization, from the injected tabs that report
 * themselves available, sorted by Order, and treats the first as the default. A tab can be chosen
 * four ways: a menu click, an OpenSettings notification keyed by SettingType, a navigation
 * address, or a string key passed to ActivateTabByKey. The last three share ActivateOrQueue. It
 * activates the tab at once when the overview is active; otherwise it parks the tab in
 * _requestedTabToActivate until OnActivateAsync runs. The other properties describe the overview's
 * own menu entry, and the update flag handler swaps that entry's icon.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Settings.General;
using BrareVan.Communication.InProcess;
using MediatR;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls;
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Messages.Settings;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Core.ViewModels.Shell;
using UpdateInfoBarVisibilityChanged = LorbeRel.Application.ViewModels.Settings.General.UpdateInfoBarVisibilityChanged;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Main;

namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// Conducts the settings tabs with one active at a time. It also appears as a footer entry in the
/// main menu. An update flag changes its icon, and OpenSettings requests can jump to a given tab,
/// as can "/Main/settings/&lt;tab key&gt;" addresses and the settings navigator's tab keys.
/// </summary>
public class SettingsOverviewViewModel : Conductor<ISettingsTab>.Collection.OneActive, IMainScreenTab, IUiEventHandler<UpdateInfoBarVisibilityChanged>, IUiEventHandler<OpenSettings>,
    INavigateableByUri, IActivateWithArgsAware, ISettingsActivator
{
    /// <summary>
    /// Holds all injected tabs. FindViewModel looks titles up here, while Items keeps only the
    /// available ones, in Order.
    /// </summary>
    private readonly IEnumerable<ISettingsTab> _settingsTabs;
    private readonly ILogger<SettingsOverviewViewModel> _logger;
    /// <summary>
    /// Holds a tab requested while the overview was inactive; the next OnActivateAsync uses it and
    /// clears it. Only the latest request survives, because each new one overwrites it.
    /// </summary>
    private ISettingsTab? _requestedTabToActivate;
    /// <summary>
    /// The first available tab after sorting, or null when none is available. It is the fallback
    /// for unknown keys and for SettingType.None.
    /// </summary>
    private ISettingsTab? _defaultTab;

    public SettingsOverviewViewModel(
        IEnumerable<ISettingsTab> settingsTabs,
        ICommandFactory commandFactory,
        ILogger<SettingsOverviewViewModel> logger)
    {
        // The command receives the clicked tab as its parameter and runs OnMenuItemClicked with
        // it.
        MenuItemClickedCommand = commandFactory.Create<ISettingsTab>(nameof(MenuItemClickedCommand), OnMenuItemClicked);
        _settingsTabs = settingsTabs;
        _logger = logger;
    }

    public IAsyncRelayCommand MenuItemClickedCommand { get; }
    public bool IsFooter => true;

    /// <summary>
    /// Each menu entry property below goes through Set, so a bound menu item refreshes when the
    /// value changes.
    /// </summary>
    private int _weight = 7;
    public int Weight { get => _weight; set => Set(ref _weight, value); }

    private bool _available = true;
    public bool Available { get => _available; set => Set(ref _available, value); }

    private string _automationId = "SettingsMenuItem";
    public string AutomationId { get => _automationId; set => Set(ref _automationId, value); }

    private Dock _docking = Dock.Bottom;
    public Dock Docking { get => _docking; set => Set(ref _docking, value); }

    private bool _isButton = false;
    public bool IsButton { get => _isButton; set => Set(ref _isButton, value); }

    private IconTypes _iconType = IconTypes.Settings;
    public IconTypes IconType { get => _iconType; set => Set(ref _iconType, value); }

    private State _state;
    public State State { get => _state; set => Set(ref _state, value); }

    private string _toolTipText = TranslationKeys.AppSettings.GetEnumValue();
    public string ToolTipText { get => _toolTipText; set => Set(ref _toolTipText, value); }

    public Task OnNavigationRequested() => Task.CompletedTask;

    public NavigationOptions NavigationOptions { get; } = (NavigationUri)"/Main/settings";

    public Task OnTabInitializingAsync() => Task.CompletedTask;

    public Task Handle(UpdateInfoBarVisibilityChanged notification, CancellationToken cancellationToken)
    {
        // The warning variant of the settings icon shows while update info is available, and the
        // plain icon otherwise; State returns to Normal either way.
        IconType = notification.IsUpdateInfoAvailable ? IconTypes.SettingsWarning : IconTypes.Settings;
        State = State.Normal;
        return Task.CompletedTask;
    }

    public override string ToString()
    {
        return $"{TranslationKeys.Settings.GetEnumValue()}.";
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Clearing first keeps a repeated initialization from listing tabs twice. With the kill
        // switch tab at Order 40 and split tunneling at 50, kill switch comes first.
        Items.Clear();
        Items.AddRange(_settingsTabs.Where(st => st.Available).OrderBy(st => st.Order));
        _defaultTab = Items.FirstOrDefault();

        await base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // A queued request wins over the default. Clearing it afterwards means the next plain
        // activation lands on the default tab again.
        var toActivate = _requestedTabToActivate ?? _defaultTab;
        if (toActivate is not null)
        {
            await ActivateItemAsync(toActivate, cancellationToken);
        }
        _requestedTabToActivate = null;

        await base.OnActivateAsync(cancellationToken);
    }

    async Task OnMenuItemClicked(ISettingsTab? newTab, CancellationToken ct = default)
    {
        if (newTab != null)
        {
            // A null parameter does nothing. The tab's journey event is logged before activation,
            // so it is recorded even if activation throws.
            _logger.LogUserJourneyEvent(newTab.UserJourneyEvent);
            await ActivateItemAsync(newTab, ct);
        }
    }

    public async Task Handle(OpenSettings notification, CancellationToken cancellationToken)
    {
        // A null result means one of two things: the mapped title matched no injected tab, or the
        // default was needed and none exists.
        var tab = ResolveSettingsTab(notification.RequestedSetting);
        if (tab is null)
        {
            _logger.LogError("Requested settings tab not found: {RequestedSetting}", notification.RequestedSetting);
            return;
        }

        // The action is set before activating or queueing, so the tab already holds it on either
        // path.
        ApplyAction(tab, notification.Action);
        await ActivateOrQueue(tab, cancellationToken);
    }

    private ISettingsTab? ResolveSettingsTab(SettingType requestedSetting)
        => requestedSetting switch
        {
            SettingType.None => _defaultTab,
            SettingType.GeneralAccount => FindViewModel(TranslationKeys.GeneralSettings),
            SettingType.GeneralAccountSubscription or SettingType.GeneralAccountOungoingResetInProgress => FindViewModel(TranslationKeys.AccountSettings),
            SettingType.GeneralServerConnections => FindViewModel(TranslationKeys.KillSwitch),
            SettingType.GeneralOtherSettings => FindViewModel(TranslationKeys.SplitTunnelling),
            SettingType.GeneralAboutApp => FindViewModel(TranslationKeys.HelpAndAbout),
            SettingType.GeneralUpdateAvailable => FindViewModel(TranslationKeys.UpdateAvailable),
            _ => _defaultTab
        };

    private static void ApplyAction(ISettingsTab tab, string? action)
    {
        // Only tabs implementing IWithAction take an action, and a null action leaves any previous
        // one in place.
        if (action is not null && tab is IWithAction actionTarget)
        {
            actionTarget.SetAction(action);
        }
    }

    private async Task ActivateOrQueue(ISettingsTab tab, CancellationToken cancellationToken)
    {
        if (IsActive)
        {
            await ActivateItemAsync(tab, cancellationToken);
        }
        else
        {
            _requestedTabToActivate = tab;
        }
    }

    /// <summary>
    /// "/Main/settings/connection?action=ShowDnsSettings" opens the connection tab with that action.
    /// </summary>
    public async Task OnActivateWith(NavigationRequest? navigationRequest, CancellationToken ct)
    {
        var uri = navigationRequest?.Uri ?? default;
        // Splits the query on '&' and each pair on the first '=' only, keeping the first pair
        // named action. For example, "action=ShowDnsSettings&x=1" yields "ShowDnsSettings"; pairs
        // without '=' are ignored.
        var action = uri.Query.Split('&').Select(p => p.Split('=', 2))
            .Where(p => p.Length == 2 && p[0] == "action").Select(p => p[1]).FirstOrDefault();
        // Skipping the first two segments leaves the tab key. "/Main/settings/ks" resolves to the
        // kill switch tab, while a bare "/Main/settings" gives a null key and so the default tab.
        var tab = ResolveSettingsTab(uri.Segments.Skip(2).FirstOrDefault());
        if (tab is not null)
        {
            ApplyAction(tab, action);
            await ActivateOrQueue(tab, ct);
        }
    }

    public async Task ActivateTabByKey(string? key)
    {
        var tab = ResolveSettingsTab(key);
        if (tab is not null)
        {
            await ActivateOrQueue(tab, CancellationToken.None);
        }
    }

    /// <summary>
    /// The tab keys the settings navigator and the settings addresses use; an unknown or missing key
    /// opens the first tab.
    /// </summary>
    private ISettingsTab? ResolveSettingsTab(string? key)
        => key switch
        {
            "general" or "meshnet" => FindViewModel(TranslationKeys.SideMenuSettingGeneral),
            "connection" or "autoconnect" or "vpn_connection" => FindViewModel(TranslationKeys.SideMenuConnectionSettingHeader),
            "ks" => FindViewModel(TranslationKeys.KillSwitch),
            "split_tunneling" => FindViewModel(TranslationKeys.SplitTunnelling),
            "account" => FindViewModel(TranslationKeys.SideMenuSettingAccount),
            _ => _defaultTab
        };

    private ISettingsTab? FindViewModel(TranslationKeys key)
    {
        // Matches by Title and returns the first tab with that title, or null when no tab has it.
        return _settingsTabs.FirstOrDefault(x => x.Title.Equals(key));
    }
}
