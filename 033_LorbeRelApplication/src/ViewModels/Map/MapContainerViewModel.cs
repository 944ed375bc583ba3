/*
 * Runs the map tab of the main shell. It hosts the map, a server side panel and a credit card
 * expiration view, and it exposes tab metadata such as icon, state, weight and tooltip. Both child
 * screens are conducted by this one, so they follow its activation lifecycle. VPN connection state
 * events switch the tab icon. Navigation publishes a page analytics event and activation publishes
 * a view event, and neither is awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Expiration;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Application.ViewModels.Expiration;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.ViewModels.Map;

/// <summary>
/// Handles VPN connection state changes and fills the main-screen tab contract, while Screen
/// supplies the lifecycle and change notification.
/// </summary>
public class MapContainerViewModel : Screen, IEventHandler<VpnConnectionStateChanged>, LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab
{
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<MapContainerViewModel> _logger;
    /// <summary>
    /// The defaults give the tab's starting look: the disabled state, the protection-plan icon and
    /// weight 1. The map field is assigned through the Map property in the constructor.
    /// </summary>
    private string automationId = "MapMenuItem";
    private bool available;
    private IconTypes iconType = IconTypes.MapProtectionPlan;
    private MapViewModel map = null!;
    private State state = State.Disabled;
    private int weight = 1;

    #region Public properties

    public bool IsFooter => false;

    public bool IsButton => false;

    public string AutomationId
    {
        get => automationId;
        set
        {
            // The ordinal comparison is case-sensitive. An equal value returns early, so the view
            // gets no change notification.
            if (string.Equals(automationId, value, System.StringComparison.Ordinal))
            {
                return;
            }

            automationId = value;
            NotifyOfPropertyChange(nameof(AutomationId));
        }
    }

    public bool Available
    {
        get => available;
        // Only this class can set Available, and setting the value it already holds raises no
        // notification.
        private set
        {
            if (available == value)
            {
                return;
            }

            available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }

    /// <summary>
    /// Set once in the constructor and conducted by this screen.
    /// </summary>
    public CreditCardExpirationViewModel CreditCardExpiration { get; }
    public ICreditCardExpirationAlertController AlertController { get; }

    public Dock Docking => Dock.Top;
    public IconTypes IconType
    {
        get => iconType;
        set
        {
            if (iconType == value)
            {
                return;
            }

            iconType = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    }

    public MapViewModel Map
    {
        get => map;
        set
        {
            // Assigning the current instance again returns without notifying the view.
            if (Equals(map, value))
            {
                return;
            }

            map = value;
            NotifyOfPropertyChange(nameof(Map));
        }
    }

    public ServerPanelViewModel SidePanel { get; }

    public State State
    {
        get => state;
        set
        {
            if (state == value)
            {
                return;
            }

            state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    /// <summary>
    /// Computed from the map translation key on each read, not stored.
    /// </summary>
    public string ToolTipText => TranslationKeys.Map.GetEnumValue();
    public int Weight
    {
        get => weight;
        set
        {
            if (weight == value)
            {
                return;
            }

            weight = value;
            NotifyOfPropertyChange(nameof(Weight));
        }
    }

    public string UserJourneyEvent => "VPNTabClicked";

    #endregion

    /// <summary>
    /// Collaborators come in through constructor injection; the child screens are wired before the
    /// map is assigned.
    /// </summary>
    public MapContainerViewModel(
        MapViewModel mapViewModel,
        ServerPanelViewModel sidePanelViewModel,
        CreditCardExpirationViewModel creditCardExpiration,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ICreditCardExpirationAlertController alertController,
        ILogger<MapContainerViewModel> logger)
    {
        SidePanel = sidePanelViewModel;
        CreditCardExpiration = creditCardExpiration;
        // The identifier is set on the expiration view before this screen starts conducting it.
        creditCardExpiration.AnalyticsIdentifier = "map";

        // With Caliburn.Micro's ConductWith, both children are activated, deactivated and closed
        // together with this screen.
        CreditCardExpiration.ConductWith(this);
        SidePanel.ConductWith(this);

        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        AlertController = alertController;
        _logger = logger;
        // The map is assigned through its property, which raises a Map change notification when
        // the value differs.
        Map = mapViewModel;
    }

    public Task Handle(VpnConnectionStateChanged message, CancellationToken cancellationToken)
    {
        // Only the Connected state shows the connection icon; every other state falls back to the
        // protection-plan icon.
        IconType = message.State.State == VpnState.Connected ? IconTypes.MapConnection : IconTypes.MapProtectionPlan;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns this object itself as the tab's Screen.
    /// </summary>
    public Screen Instance()
        => this;

    public Task MapZoomIn()
        => Map.ZoomIn();

    public Task MapZoomOut()
        => Map.ZoomOut();

    public Task OnNavigationRequested()
    {
        // The page event is published without waiting, so the returned task is already complete.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Page, "map", ""));

        return Task.CompletedTask;
    }

    public Task OnTabInitializingAsync() => Task.CompletedTask;

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The view event, with the activation's token, is published before base activation runs.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.View, "map", ""), cancellationToken);

        // Base activation drives the lifecycle that the conducted children follow.
        await base.OnActivateAsync(cancellationToken);
    }
}
