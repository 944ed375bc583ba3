/*
 * Hosts the old dashboard as a main-screen tab, holding the threat protection, meshnet and VPN
 * child view models and exposing the tab's display properties. During initialization each child is
 * tied to this screen's lifecycle with ConductWith. Activation and navigation publish analytics
 * events, and OnTabInitializingAsync decides from two dashboard flags whether the tab is
 * available. The settable properties notify only when their value actually changes.
 */
using System.Threading;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.ViewModels.DashboardOld.ThreatProtection;
using LorbeRel.Application.ViewModels.DashboardOld.Meshnet;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Dashboard;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.Shell;

namespace LorbeRel.Application.ViewModels.DashboardOld;

public class DashboardOldContainerViewModel : Screen, IMainScreenTab
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<DashboardOldContainerViewModel> _logger;
    private readonly IDashboardAvailabilityProvider _dashboardAvailabilityProvider;
    private bool _available;
    /// <summary>
    /// These are the backing fields for Available, State and Weight, whose setters return early
    /// when the value is unchanged.
    /// </summary>
    private Melranex.UI.Controls.Controls.State _state;
    private int _weight;

    public DashboardOldContainerViewModel(
        ThreatProtectionViewModel panelViewModel,
        MeshnetViewModel meshnetViewModel,
        VPN.VPNViewModel vpnViewModel,
        IEventFacade eventFacade,
        ILogger<DashboardOldContainerViewModel> logger,
        IDashboardAvailabilityProvider dashboardAvailabilityProvider)
    {
        ThreatProtection = panelViewModel;
        VPN = vpnViewModel;
        Meshnet = meshnetViewModel;

        _eventFacade = eventFacade;
        _logger = logger;
        _dashboardAvailabilityProvider = dashboardAvailabilityProvider;
    }

    /// <summary>
    /// Starts as the class name, and only an exact ordinal match skips the notification.
    /// </summary>
    public string AutomationId
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(AutomationId));
        }
    } = "DashboardOldContainerViewModel";

    public bool Available
    {
        get => _available;
        set
        {
            if (_available == value)
            {
                return;
            }

            _available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }

    /// <summary>
    /// These are fixed values: the tab docks at the top and is never a button.
    /// </summary>
    public Dock Docking => Dock.Top;

    public Melranex.UI.Controls.Controls.Icons.IconTypes IconType
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    } = Melranex.UI.Controls.Controls.Icons.IconTypes.Connection_connected;

    public bool IsButton => false;

    public MeshnetViewModel Meshnet { get; }

    public Melranex.UI.Controls.Controls.State State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public ThreatProtectionViewModel ThreatProtection { get; }

    /// <summary>
    /// The text is looked up on every read, so nothing is cached and there is no change
    /// notification of its own.
    /// </summary>
    public string ToolTipText => TranslationKeys.UiComponent_Connection_Text.GetValue();

    public VPN.VPNViewModel VPN { get; }

    public int Weight
    {
        get => _weight;
        set
        {
            if (_weight == value)
            {
                return;
            }

            _weight = value;
            NotifyOfPropertyChange(nameof(Weight));
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Published on every activation, not only the first, with the Tab item type. The task goes
        // to SafeIgnore, so activation does not wait for it.
        _eventFacade.Publish(
            new AnalyticsEvent(
                UIAnalyticItemType.Tab,
                "dashboard_screen",
                string.Empty,
                null),
            cancellationToken).SafeIgnore();

        return Task.CompletedTask;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // ConductWith ties each child's activation, deactivation and closing to this screen, so
        // the three children follow the tab without being items of a conductor.
        ThreatProtection.ConductWith(this);
        VPN.ConductWith(this);
        Meshnet.ConductWith(this);

        return base.OnInitializeAsync(cancellationToken);
    }

    public Task OnNavigationRequested()
    {
        // Each navigation request sends two events, neither awaited: an analytics event of type
        // TabButton, then DashboardTabClicked.
        _eventFacade.Publish(new AnalyticsEvent(
            UIAnalyticItemType.TabButton,
            "dashboard_screen",
            string.Empty,
            null)).SafeIgnore();

        _eventFacade.Publish(new DashboardTabClicked()).SafeIgnore();

        return Task.CompletedTask;
    }

    public async Task OnTabInitializingAsync()
    {
        // If the old flag is false, the result is false without checking V2. If the old flag is
        // true and V2 is true, the result is false. If the old flag is true and V2 is false, the
        // result is true. So the old dashboard shows only when it is enabled and V2 is not.
        var isDashboardOldAvailable = await _dashboardAvailabilityProvider.IsDashboardOldEnabled();

        if (isDashboardOldAvailable)
        {
            isDashboardOldAvailable = !await _dashboardAvailabilityProvider.IsDashboardV2Enabled();
        }

        Available = isDashboardOldAvailable;
    }
}
