/*
 * Drives the dedicated IP panel in the tray popup. Three events, a dedicated IP update request, a
 * change of the new-upsell feature flag and a server list update, all lead to RefreshPanel.
 * RefreshPanel has the dedicated IP helper refill VisibleDedicatedIPServers and supply the
 * expander link text, then works out link and panel visibility from those results. The expander
 * command publishes messages that expand the dedicated IP server list, show the dashboard and show
 * the shell. The connect command passes its parameters to the helper.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Messages.DedicatedIP;
using LorbeRel.Application.Messages.DedicatedIp;
using LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Tray;

public class TrayDedicatedIPViewModel :
    Screen,
    IUiEventHandler<DedicatedIpUiUpdateRequested>,
    IUiEventHandler<FcDedicatedIPNewUpsellEnabledChanged>,
    IUiEventHandler<ServerListUpdated>
{
    public IAsyncRelayCommand ConnectCommand { get; }
    public IAsyncRelayCommand ExpanderClickedCommand { get; }

    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IEventFacade _eventFacade;
    private readonly IDedicatedIPViewModelHelper _dedicatedIPViewModelHelper;

    /// <summary>
    /// Filled in place by the helper on each refresh, and RefreshPanelVisibility reads its Count.
    /// </summary>
    public BindableCollection<Server> VisibleDedicatedIPServers { get; } = new();

    /// <summary>
    /// The panel and the link stay hidden, and the text stays empty, until the first handled event
    /// refreshes them.
    /// </summary>
    private bool _isPanelVisible = false;
    private bool _isExpanderHyperlinkVisible = false;
    private string _serverListExpanderHyperlinkText = string.Empty;

    public bool IsPanelVisible
    {
        get => _isPanelVisible;
        private set
        {
            if (_isPanelVisible == value)
            {
                return;
            }

            _isPanelVisible = value;
            NotifyOfPropertyChange(nameof(IsPanelVisible));
        }
    }

    public bool IsExpanderHyperlinkVisible
    {
        get => _isExpanderHyperlinkVisible;
        private set
        {
            if (_isExpanderHyperlinkVisible == value)
            {
                return;
            }

            _isExpanderHyperlinkVisible = value;
            NotifyOfPropertyChange(nameof(IsExpanderHyperlinkVisible));
        }
    }

    public string ServerListExpanderHyperlinkText
    {
        get => _serverListExpanderHyperlinkText;
        private set
        {
            // An ordinal compare means only a real text change raises a notification.
            if (string.Equals(_serverListExpanderHyperlinkText, value, StringComparison.Ordinal))
            {
                return;
            }

            _serverListExpanderHyperlinkText = value;
            NotifyOfPropertyChange(nameof(ServerListExpanderHyperlinkText));
        }
    }

    public TrayDedicatedIPViewModel(ICommandFactory commandFactory,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IEventFacade eventFacade,
        IDedicatedIPViewModelHelper dedicatedIPViewModelHelper)
    {
        _featureConfig = featureConfig;
        _eventFacade = eventFacade;
        _dedicatedIPViewModelHelper = dedicatedIPViewModelHelper;

        // Each command is created by the factory under its property name.
        ExpanderClickedCommand = commandFactory.Create(nameof(ExpanderClickedCommand), ToggleServerListExpander);
        ConnectCommand = commandFactory.Create<ConnectToDedicatedIPParameters>(nameof(ConnectCommand), Connect);
    }

    /// <summary>
    /// Each of the three handlers does the same full refresh and ignores the message contents.
    /// </summary>
    public Task Handle(ServerListUpdated notification, CancellationToken ct)
    {
        RefreshPanel();
        return Task.CompletedTask;
    }

    public Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken ct)
    {
        RefreshPanel();
        return Task.CompletedTask;
    }

    public Task Handle(FcDedicatedIPNewUpsellEnabledChanged notification, CancellationToken ct)
    {
        RefreshPanel();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Expanding the list and showing the dashboard are awaited in that order, and only then is the
    /// shell shown with a publish that is not awaited.
    /// </summary>
    public async Task ToggleServerListExpander(CancellationToken ct)
    {
        await _eventFacade.PublishAsync(new ExpandDedicatedIPServerList(), ct);
        await _eventFacade.PublishAsync(new Dashboard.DisplayDashboard(), ct);
        _eventFacade.PublishAndForget(new ShowShell(), ct);
    }

    /// <summary>
    /// Hands connecting to the helper and returns a completed task to the command.
    /// </summary>
    private Task Connect(ConnectToDedicatedIPParameters parameters, CancellationToken ct)
    {
        _dedicatedIPViewModelHelper.ConnectButtonAction(parameters, ct);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The order matters, because the link flag reads the text just fetched and the panel flag
    /// reads the server count just refilled.
    /// </summary>
    private void RefreshPanel()
    {
        // Passes false because this is the tray panel, not the dedicated IP screen.
        _dedicatedIPViewModelHelper.RefreshVisibleDedicatedIPServers(isOnDedicatedIpScreen: false, VisibleDedicatedIPServers);
        ServerListExpanderHyperlinkText = _dedicatedIPViewModelHelper.GetServerListExpanderHyperlinkText(isOnDedicatedIpScreen: false);
        // For example, an empty text from the helper hides the link, and any other text shows it.
        IsExpanderHyperlinkVisible = ServerListExpanderHyperlinkText != string.Empty;

        RefreshPanelVisibility();
    }

    private void RefreshPanelVisibility()
    {
        // Both conditions must hold. For example, with the flag on but 0 servers, the panel stays
        // hidden.
        IsPanelVisible = _featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled
                         && VisibleDedicatedIPServers.Count > 0;
    }
}
