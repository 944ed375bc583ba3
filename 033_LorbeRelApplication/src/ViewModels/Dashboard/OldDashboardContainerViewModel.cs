/*
 * Backs a dashboard tab that conducts a server panel, a file-sharing dashboard, a connection
 * activity chart and every zone feature in an injected collection. The tab reports itself
 * unavailable when the feature config enables the V3 dashboard, which is checked when the tab
 * initializes. On initialization each child is tied to this conductor's lifecycle before base
 * initialization runs, so the children activate and deactivate together with the tab. Tab metadata
 * such as icon, state, weight and automation id is bindable and raises change notifications only
 * when the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Connection.Charts;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Application.ViewModels.Shell.ModularZones;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.Shell;
namespace LorbeRel.Application.ViewModels.Dashboard;
/// <summary>
/// AllActive keeps every conducted child active at the same time instead of switching between them.
/// </summary>
public class OldDashboardContainerViewModel : Conductor<Screen>.Collection.AllActive, IMainScreenTab, IActivate, IDeactivate
{
    private string _automationId = "DashboardContainerViewModel";
    private readonly IZoneViewCollection<DashboardZoneContentViewModel> _dashboardItems;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private bool _available = true;
    private IconTypes _iconType = IconTypes.MTMeshnetDevices;
    public bool IsFooter => false;

    public string AutomationId
    {
        get
        {
            return _automationId;
        }

        set
        {
            // The comparison is ordinal, so a value that differs only in letter case still counts
            // as a change and notifies.
            if (string.Equals(_automationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _automationId = value;
            NotifyOfPropertyChange();
        }
    }

    public ServerPanelViewModel ServerPanelViewModel { get; }
    public FileSharingDashboardViewModel FileSharingDashboard { get; }

    public SimpleChartViewModel ConnectionActivityBarchart { get; }
    public bool Available
    {
        get
        {
            return _available;
        }

        // The setter is private, so only OnTabInitializingAsync changes this value, using the
        // feature config.
        private set
        {
            if (_available == value)
            {
                return;
            }

            _available = value;
            NotifyOfPropertyChange();
        }
    }

    public Dock Docking => Dock.Top;
    public IconTypes IconType
    {
        get
        {
            return _iconType;
        }

        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsButton => false;
    public State State
    {
        get
        {
            return _state;
        }

        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Read live from the zone collection; OnInitializeAsync walks it once, so only the items
    /// present at that moment are conducted by that call.
    /// </summary>
    public IEnumerable<DashboardZoneContentViewModel> Features => _dashboardItems.Items;

    public string ToolTipText => TranslationKeys.DashboardTab.GetEnumValue();

    public int Weight
    {
        get
        {
            return _weight;
        }

        set
        {
            if (_weight == value)
            {
                return;
            }

            _weight = value;
            NotifyOfPropertyChange();
        }
    }

    public OldDashboardContainerViewModel(ServerPanelViewModel serverPanelViewModel,
        FileSharingDashboardViewModel fileSharingDashboardViewModel,
        SimpleChartViewModel simpleChartViewModel,
        IZoneViewCollection<DashboardZoneContentViewModel> dashboardItems,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _dashboardItems = dashboardItems;
        _featureConfig = featureConfig;
        ServerPanelViewModel = serverPanelViewModel;
        FileSharingDashboard = fileSharingDashboardViewModel;
        ConnectionActivityBarchart = simpleChartViewModel;
    }


    public Task OnNavigationRequested() => Task.CompletedTask;

    public Task OnTabInitializingAsync()
    {
        // CurrentValue is read at this call, so a later config change is seen only on the next
        // call; for example, IsDashboardV3Enabled true gives Available false.
        Available = !_featureConfig.CurrentValue.IsDashboardV3Enabled;

        return Task.CompletedTask;
    }
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Children are linked before base.OnInitializeAsync completes initialization, so they
        // follow this screen from its first activation.
        ConnectionActivityBarchart.ConductWith(this);
        FileSharingDashboard.ConductWith(this);
        ServerPanelViewModel.ConductWith(this);
        Features.ForEach(x => x.ConductWith(this));

        return base.OnInitializeAsync(cancellationToken);
    }

    /// <summary>
    /// Backing fields for State and Weight; until set they hold the enum default and 0.
    /// </summary>
    private State _state;
    private int _weight;
}
