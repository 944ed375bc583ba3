/*
 * Drives the breach-scanner entry in the main menu and hosts the scanner's main view as its only
 * breadcrumb. On startup the tab is shown only if the feature flag and the scanner manager both
 * allow it. Three incoming messages refresh the menu icon through UpdateDisplayIcon, which reads
 * the manager's live breach count. Navigation requests wait until SetReady has been called, so the
 * breadcrumb host must call SetReady once it can take them.
 */
namespace LorbeRel.Application.Core.ViewModels.BreachScanner;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.FeatureConfig;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.BreachScanner;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Resources;
using LorbeRel.Shared;
using TaskCompletionSource = LorbeRel.Shared.TaskCompletionSource;

public class BreachScannerContainerViewModel : Conductor<Screen>.Collection.OneActive, IMainScreenTab, IBreadcrumbHost, IEventHandler<BreachScannerStateChanged>, IHandle<BreachScannerUserChangedMessage>, IHandle<BreachScannerActiveLeakCountChangedMessage>
{
    private readonly IFeatureConfigFacade _featureConfig;
    private bool _available;
    private IconTypes _iconType = IconTypes.LockNlTimeIncluded;
    private State _state = State.Inactive;
    private string _automationId;
    private readonly IBreachScannerManager _breachScannerManager;
    private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();
    private readonly ICrashReporting _crashReporting;

    public BreachScannerContainerViewModel(
        BreachScannerViewModel mainView,
        IFeatureConfigFacade featureConfig,
        IBreachScannerManager breachScannerManager,
        ICrashReporting crashReporting)
    {
        _featureConfig = featureConfig;
        _breachScannerManager = breachScannerManager;
        _crashReporting = crashReporting;
        AutomationId = "BreachScannerMenuItem";
        Weight = 3;
        MainView = mainView;
        // ConductWith ties the main view's activation and deactivation to this conductor, so the
        // view becomes active and inactive together with the tab.
        MainView.ConductWith(this);
    }

    public BreachScannerViewModel MainView { get; }

    public int Weight { get; set; }
    public bool IsButton => false;

    public bool Available
    {
        get => _available;
        set => Set(ref _available, value);
    }

    public IconTypes IconType
    {
        get => _iconType;
        set => Set(ref _iconType, value);
    }

    public State State
    {
        get => _state;
        set => Set(ref _state, value);
    }

    public string ToolTipText => TranslationKeys.MainScreenMenu_ItemToolTip_BreachScanner.GetValue();

    public string AutomationId
    {
        get => _automationId;
        set => Set(ref _automationId, value);
    }

    public Dock Docking => Dock.Top;

    public async Task OnTabInitializingAsync()
    {
        // The manager is asked only when the feature flag is on; if the flag is off, Available
        // stays false without that call.
        var available = await _featureConfig.IsBreachScannerEnabled();
        if (available)
        {
            available = await _breachScannerManager.IsAvailable();
        }

        Available = available;
    }

    public async Task OnNavigationRequested()
    {
        // Blocks until SetReady has completed the task; if SetReady is never called, this never
        // raises NavigationRequested.
        await _breadcrumbsIsReady.Task;
        NavigationRequested?.Invoke(this, MainView);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Set after base activation, so the breadcrumb points at the main view each time the tab
        // is activated.
        ActiveCrumb = MainView;
    }

    public void SetReady()
    {
        _breadcrumbsIsReady.SetResult();
    }

    public event EventHandler<IBreadcrumb>? NavigationRequested;

    private IBreadcrumb _activeCrumb;

    public IBreadcrumb ActiveCrumb
    {
        get => _activeCrumb;
        set => Set(ref _activeCrumb, value);
    }

    public async Task HandleAsync(BreachScannerUserChangedMessage message, CancellationToken cancellationToken)
    {
        bool? breachScannerEnabled = null;
        try
        {
            // The token cancels after 3 seconds. A timeout or any other failure is reported and
            // leaves the value null.
            breachScannerEnabled = await _breachScannerManager.IsEnabled(new CancellationTokenSource(TimeSpan.FromSeconds(3.0)).Token);
        }
        catch (Exception e)
        {
            _crashReporting.SendException(e, true);
        }

        // Null counts as false, so a failed or timed-out check shows the disabled lock icon.
        await UpdateDisplayIcon(breachScannerEnabled.GetValueOrDefault());
    }

    public async Task Handle(BreachScannerStateChanged message, CancellationToken token)
    {
        await UpdateDisplayIcon(message.Enabled);
    }

    public async Task HandleAsync(BreachScannerActiveLeakCountChangedMessage message, CancellationToken cancellationToken)
    {
        // A change in the leak count implies the scanner is on, so the icon is refreshed as
        // enabled and its state follows the current count.
        await UpdateDisplayIcon(true);
    }

    private async Task UpdateDisplayIcon(bool breachScannerEnabled)
    {
        // Read at call time, not taken from the message, so every handler sees the manager's
        // current count.
        bool breachScannerHasWarnings = _breachScannerManager.ActiveBreachesCount > 0;

        if (!breachScannerEnabled)
        {
            // Only the icon changes here; State keeps whatever value it had before.
            IconType = IconTypes.LockNlTimeIncluded;
        }
        else
        {
            IconType = IconTypes.ShieldNlTimeIncluded;
            // Example: enabled with 2 active breaches gives the shield icon with Critical; with 0
            // it gives the shield icon with Inactive.
            State = breachScannerHasWarnings ? State.Critical : State.Inactive;
        }

        await Task.CompletedTask;
    }
}
