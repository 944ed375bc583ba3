using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Shell.ModularZones;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Dashboard;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard;

/// <summary>
/// The V3 dashboard tab: hosts the views modules put in the dashboard zone. It is available only
/// while the V3 dashboard flag is on, the reverse of OldDashboardContainerViewModel.
/// </summary>
public class DashboardContainerViewModel : Conductor<Screen>.Collection.AllActive, IMainScreenTab
{
    private readonly IZoneViewCollection<DashboardZoneContentViewModel> _dashboardItems;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private bool _available;
    private State _state;

    public DashboardContainerViewModel(
        IZoneViewCollection<DashboardZoneContentViewModel> dashboardItems,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _dashboardItems = dashboardItems;
        _featureConfig = featureConfig;
    }

    public IEnumerable<DashboardZoneContentViewModel> Features => _dashboardItems.Items;

    public int Weight => 0;

    public bool Available
    {
        get => _available;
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

    public string AutomationId => "DashboardContainerViewModel";

    public Dock Docking => Dock.Top;

    public bool IsFooter => false;

    public bool IsButton => false;

    public IconTypes IconType => IconTypes.MTMeshnetDevices;

    public State State
    {
        get => _state;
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
    /// Resolved on each read, so it follows the current language.
    /// </summary>
    public string ToolTipText => TranslationKeys.DashboardTab.GetEnumValue();

    public Task OnNavigationRequested() => Task.CompletedTask;

    public Task OnTabInitializingAsync()
    {
        Available = _featureConfig.CurrentValue.IsDashboardV3Enabled;
        return Task.CompletedTask;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The zone's views share this tab's lifecycle; views added later are not conducted.
        Features.ForEach(x => x.ConductWith(this));
        return base.OnInitializeAsync(cancellationToken);
    }
}
