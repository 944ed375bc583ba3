/*
 * Backs the security score tab of the main screen. It shows the score on the tab, decides whether
 * the tab is available, and moves the tab's breadcrumb navigation between the score page, which is
 * the root, and the breach scanner page below it. The score reaches the tab text and icon through
 * SecurityScoreSetup, both when the tab initializes and on each SecurityScoreChanged message.
 * Navigation to the score page waits until SetReady has been called. This class's own
 * PropertyChanged handler watches ActiveCrumb and activates or deactivates the breach scanner
 * screen to match.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.ViewModels.SecurityScore.Overview;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using Melranex.UI.Controls.History;
using LorbeRel.Application.Core.ViewModels.Shell;
using IMainScreenTab = LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab;

namespace LorbeRel.Application.ViewModels.SecurityScore;

public class SecurityScoreDashboardViewModel : Screen,
    IBreadcrumbHost,
    IMainScreenTab,
    IUiEventHandler<SecurityScoreChanged>,
    IUiEventHandler<LorbeRel.Core.Messages.BreachScanner.DisplayBreachScannerTabMessage>
{
    /// <summary>
    /// Completed by SetReady and awaited by OnNavigationRequested, so a tab click that comes before
    /// the breadcrumbs are ready waits instead of navigating. SetResult throws on a source that is
    /// already completed, so SetReady may be called only once.
    /// </summary>
    private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();
    private readonly SecurityScoreViewModel _securityScoreViewModel;
    private readonly LorbeRel.Application.ViewModels.BreachScanner.BreachScannerViewModel _breachScannerViewModel;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly ISecurityScore _securityScore;
    private readonly ICurrentUser _currentUser;

    private IHistoryManager _historyManager;
    private string _securityScoreText;
    private bool _securityScoreIsSingleDigit;
    private IBreadcrumb _activeCrumb;
    private int _weight = 8;
    private bool _available;
    private string _automationId = "SecurityScoreMenuItem";
    private IconTypes _iconType = IconTypes.SecurityScoreInProgressIcon;
    private State _state;

    /// <summary>
    /// Raised with the crumb to show: the score page on a tab click and on deactivation, and the
    /// breach scanner page on DisplayBreachScannerTabMessage.
    /// </summary>
    public event EventHandler<IBreadcrumb> NavigationRequested;

    public IHistoryManager HistoryManager
    {
        get => _historyManager;
        set
        {
            if (Equals(_historyManager, value)) return;
            _historyManager = value;
            NotifyOfPropertyChange(nameof(HistoryManager));
        }
    }

    public string SecurityScore
    {
        get => _securityScoreText;
        set
        {
            // SecurityScore is null for scores of 100 or more, and string.Equals treats two nulls
            // as equal, so repeated full scores raise no notification.
            if (string.Equals(_securityScoreText, value)) return;
            _securityScoreText = value;
            NotifyOfPropertyChange(nameof(SecurityScore));
        }
    }

    public bool SecurityScoreIsSingleDigit
    {
        get => _securityScoreIsSingleDigit;
        set
        {
            if (_securityScoreIsSingleDigit == value) return;
            _securityScoreIsSingleDigit = value;
            NotifyOfPropertyChange(nameof(SecurityScoreIsSingleDigit));
        }
    }

    public IBreadcrumb ActiveCrumb
    {
        get => _activeCrumb;
        set
        {
            if (Equals(_activeCrumb, value)) return;
            _activeCrumb = value;
            NotifyOfPropertyChange(nameof(ActiveCrumb));
        }
    }

    public int Weight
    {
        get => _weight;
        set
        {
            if (_weight == value) return;
            _weight = value;
            NotifyOfPropertyChange(nameof(Weight));
        }
    }

    public bool Available
    {
        get => _available;
        set
        {
            if (_available == value) return;
            _available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }

    public string AutomationId
    {
        get => _automationId;
        set
        {
            if (string.Equals(_automationId, value)) return;
            _automationId = value;
            NotifyOfPropertyChange(nameof(AutomationId));
        }
    }

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value) return;
            _iconType = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    }

    public State State
    {
        get => _state;
        set
        {
            if (_state == value) return;
            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public Dock Docking => Dock.Bottom;

    public bool IsButton => false;

    public string ToolTipText => TranslationKeys.SecurityScoreTabTooltip.GetValue();

    public SecurityScoreDashboardViewModel(SecurityScoreViewModel securityScoreViewModel,
        IHistoryManager historyManager,
        IFeatureConfigFacade featureConfig,
        ISecurityScore securityScore,
        ICurrentUser currentUser,
        IEventFacade eventFacade,
        LorbeRel.Application.ViewModels.BreachScanner.BreachScannerViewModel breachScannerViewModel)
    {
        _breachScannerViewModel = breachScannerViewModel;
        _featureConfig = featureConfig;
        _securityScore = securityScore;
        _currentUser = currentUser;
        HistoryManager = historyManager;
        _securityScoreViewModel = securityScoreViewModel;
        // This is set before the PropertyChanged handler is attached below, so the first
        // assignment does not reach OnPropertyChanged and sends no deactivate call to the breach
        // scanner screen.
        ActiveCrumb = _securityScoreViewModel;
        // Caliburn's ConductWith makes the score page activate, deactivate and close together with
        // this screen.
        _securityScoreViewModel.ConductWith(this);
        _eventFacade = eventFacade;
        // The breach scanner screen is active while it is the page shown: opened, it reads its
        // current state and leaks.
        PropertyChanged += OnPropertyChanged;
    }

    public void SetReady()
    {
        _breadcrumbsIsReady.SetResult();
    }

    public async Task OnTabInitializingAsync()
    {
        // The score is shown before the feature check is awaited, so the tab has its text and icon
        // while that lookup runs.
        SecurityScoreSetup(_securityScore.Score);

        bool featureEnabled = await _featureConfig.IsSecurityScoreEnabled();
        // Both the feature flag and an active VPN subscription are needed. Available is set only
        // here, so it changes only when this method runs again.
        Available = featureEnabled && _currentUser.IsVpnSubscriptionActive();
    }

    public async Task OnNavigationRequested()
    {
        // Publishing is fire-and-forget and comes before the wait on readiness, so the click is
        // reported even when navigation is held back.
        _eventFacade.Publish(new SecurityScoreTabClicked()).SafeIgnore();

        await _breadcrumbsIsReady.Task;
        // Clearing the history makes the score page the sole root again and drops pages opened
        // below it in an earlier visit.
        HistoryManager?.Clear();

        NavigationRequested?.Invoke(this, _securityScoreViewModel);
    }

    /// <summary>
    /// Leaving the tab goes back to the score page, the root of the breadcrumbs, so the next visit
    /// opens there; a page opened while the tab is hidden shows when it opens.
    /// </summary>
    protected override async Task OnDeactivateAsync(bool close, System.Threading.CancellationToken cancellationToken)
    {
        HistoryManager?.Clear();
        NavigationRequested?.Invoke(this, _securityScoreViewModel);
        // If the breach scanner page was the active crumb, this change makes OnPropertyChanged
        // deactivate it.
        ActiveCrumb = _securityScoreViewModel;
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    public Task Handle(SecurityScoreChanged message, System.Threading.CancellationToken cancellationToken)
    {
        SecurityScoreSetup(message.SecurityScore);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The dark web monitor row's More options: the breach scanner screen opens in this tab, below
    /// the score page in the breadcrumbs.
    /// </summary>
    public Task Handle(LorbeRel.Core.Messages.BreachScanner.DisplayBreachScannerTabMessage message, System.Threading.CancellationToken cancellationToken)
    {
        // Set on each message so the breadcrumbs show the score page as this page's parent.
        _breachScannerViewModel.ParentCrumb = _securityScoreViewModel;
        NavigationRequested?.Invoke(this, _breachScannerViewModel);
        // The crumb is raised before ActiveCrumb changes. The ActiveCrumb change then activates
        // the breach scanner screen through OnPropertyChanged.
        ActiveCrumb = _breachScannerViewModel;
        return Task.CompletedTask;
    }

    private void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only ActiveCrumb changes matter here. They fire only when the crumb really changes,
        // since the setter returns early on an equal value. The task runs fire-and-forget, and
        // deactivating with close false leaves the breach scanner screen open for reuse.
        if (e.PropertyName == nameof(ActiveCrumb))
        {
            (ActiveCrumb == _breachScannerViewModel
                ? ScreenExtensions.TryActivateAsync(_breachScannerViewModel)
                : ScreenExtensions.TryDeactivateAsync(_breachScannerViewModel, false)).SafeIgnore();
        }
    }

    private void SecurityScoreSetup(int score)
    {
        // Example: score 7 gives text "7", single-digit true and the score outline icon. Score 100
        // gives null text, single-digit false and the in-progress icon.
        SecurityScore = score >= 100 ? null : score.ToString();
        SecurityScoreIsSingleDigit = score < 10;
        UpdateIconType(score);
    }

    private void UpdateIconType(int score)
    {
        // Uses the same 100 cutoff as the text, so the in-progress icon appears exactly when the
        // score text is null.
        IconType = score >= 100 ? IconTypes.SecurityScoreInProgressIcon : IconTypes.ShieldCheckMarkWithScoreOutline;
    }
}
