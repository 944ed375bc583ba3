/*
 * Hosts the older dashboard screen and ties the lifecycles of its child panels to its own. The
 * constructor only stores the injected panels and services. OnInitializeAsync then makes the mini
 * map, dedicated IP, recents, server list, dark web monitor host and each zone feature conduct
 * with this screen, so they activate and deactivate with it. Availability is the inverse of the
 * leap dashboard flag, re-read from the options monitor whenever availability changes. The
 * introduction popup is attempted on each activation. After an app update notification, its
 * settings are refreshed and it is shown at once only if the screen is already active.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Expiration;
using LorbeRel.Application.UIServices.Shell;
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Application.ViewModels.Expiration;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.Recents;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Shell.ModularZones;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using static Melranex.UI.Controls.Controls.Icons.IconTypes;

namespace LorbeRel.Application.ViewModels.Dashboard;

public class DashboardOldContainerViewModel
    : Conductor<Screen>.Collection.AllActive,
        IEventHandler<AppLaunchedAfterUpdate>,
        INotificationHandler<AppLaunchedAfterUpdate>,
        IIconState,
        INotifyPropertyChanged,
        ITooltip,
        IAvailabilityState,
        IAvailabilityChangeAware
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<DashboardOldContainerViewModel> _logger;
    private readonly IZoneViewCollection<DashboardZoneContentViewModel> _dashboardItems;
    private readonly IIntroductionPopupHandler _introductionPopupHandler;
    private readonly IEventFacade _eventFacade;

    public DashboardOldContainerViewModel(
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ConnectionStateContainerViewModel connectionStateContainerViewModel,
        IZoneViewCollection<DashboardZoneContentViewModel> dashboardItems,
        SidePanelDedicatedIPViewModel dedicatedIPViewModel,
        RecentsViewModel recentsViewModel,
        ServerListViewModel serverListViewModel,
        MiniMapViewModel miniMapViewModel,
        DashboardHostViewModel twoTierDarkWebMonitorDashboardHostViewModel,
        IIntroductionPopupHandler introductionPopupHandler,
        IEventFacade eventFacade,
        ILogger<DashboardOldContainerViewModel> logger,
        CreditCardExpirationViewModel creditCardExpiration,
        ICreditCardExpirationAlertController alertController
    )
    {
        _featureConfig = featureConfig;
        _logger = logger;
        _dashboardItems = dashboardItems;
        _introductionPopupHandler = introductionPopupHandler;
        _eventFacade = eventFacade;
        Icon = new Icon { Type = UiDashboardTop };
        ConnectionStateContainerViewModel = connectionStateContainerViewModel;
        DedicatedIPViewModel = dedicatedIPViewModel;
        // Recents and server list are written to their backing fields directly, so construction
        // raises no property change notification for them.
        _recentsViewModel = recentsViewModel;
        _serverListViewModel = serverListViewModel;
        MiniMapViewModel = miniMapViewModel;
        TwoTierDarkWebMonitorDashboardHostViewModel = twoTierDarkWebMonitorDashboardHostViewModel;
        CreditCardExpiration = creditCardExpiration;
        AlertController = alertController;
    }

    public Icon Icon { get; }

    /// <summary>
    /// The key is translated on every read rather than once at construction.
    /// </summary>
    public string TooltipText => TranslationKeys.Dashboard.GetEnumValue();

    private bool _isAvailable;

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            // Equal values return early, so bindings see a notification only when the flag
            // actually flips between false and true.
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public ConnectionStateContainerViewModel ConnectionStateContainerViewModel { get; }

    public SidePanelDedicatedIPViewModel DedicatedIPViewModel { get; }

    private RecentsViewModel _recentsViewModel;
    public RecentsViewModel RecentsViewModel
    {
        get => _recentsViewModel;
        set
        {
            // Equals also treats two nulls as equal, so clearing an already empty slot raises
            // nothing.
            if (Equals(_recentsViewModel, value))
            {
                return;
            }

            _recentsViewModel = value;
            NotifyOfPropertyChange(nameof(RecentsViewModel));
        }
    }

    private ServerListViewModel _serverListViewModel;
    public ServerListViewModel ServerListViewModel
    {
        get => _serverListViewModel;
        set
        {
            if (Equals(_serverListViewModel, value))
            {
                return;
            }

            _serverListViewModel = value;
            NotifyOfPropertyChange(nameof(ServerListViewModel));
        }
    }

    public MiniMapViewModel MiniMapViewModel { get; }

    public DashboardHostViewModel TwoTierDarkWebMonitorDashboardHostViewModel { get; }

    public CreditCardExpirationViewModel CreditCardExpiration { get; }

    public ICreditCardExpirationAlertController AlertController { get; }

    public IEnumerable<DashboardZoneContentViewModel> Features => _dashboardItems.Items;

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        MiniMapViewModel.ConductWith(this);

        DedicatedIPViewModel.ConductWith(this);

        RecentsViewModel.ConductWith(this);

        ServerListViewModel.ConductWith(this);

        TwoTierDarkWebMonitorDashboardHostViewModel.ConductWith(this);

        // This is set during initialization, before activation, so analytics from the expiration
        // view model carry this screen's identifier once the screen is shown.
        CreditCardExpiration.AnalyticsIdentifier = "dashboard_screen";

        // Features enumerates the zone collection's items at this moment, so zone features added
        // after initialization are not conducted by this line.
        Features.ForEach(x => x.ConductWith(this));

        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation runs first so the screen is already marked active before the popup
        // handler is asked to show anything.
        await base.OnActivateAsync(cancellationToken);
        await _introductionPopupHandler.TryShowIntroductionPopup();
    }

    public Task OnAvailabilityChange(CancellationToken ct)
    {
        // CurrentValue is read on each call so the latest options apply. With the leap dashboard
        // enabled this screen reports unavailable, and with it disabled it reports available.
        IsAvailable = !_featureConfig.CurrentValue.IsLeapDashboardEnabled;
        return Task.CompletedTask;
    }

    public async Task Handle(
        AppLaunchedAfterUpdate notification,
        CancellationToken cancellationToken
    )
    {
        // Settings are refreshed even while the screen is inactive, so a later activation attempt
        // uses them. Showing is attempted here only when the screen is active; otherwise
        // OnActivateAsync will try it on the next activation.
        _introductionPopupHandler.UpdateIntroductionPopupSettings();

        if (IsActive)
        {
            await _introductionPopupHandler.TryShowIntroductionPopup();
        }
    }
}
