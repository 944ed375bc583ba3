/*
 * A Caliburn conductor with one active child, which also exposes the fixed tab properties the main
 * screen reads. Availability is computed in OnTabInitializingAsync and raises a change
 * notification only when it flips. The child screen is chosen from the subscription state each
 * time the tab activates or a navigation request arrives, so a change in subscription shows up on
 * the next visit.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Services.EvriLix;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.EvriLix;

/// <summary>
/// The cloud storage tab. It shows when the tab visibility check passes (the feature flag, and a
/// paid subscription when the paid-only setting is on) and hosts the onboarding screen for a user
/// without an active cloud product, the completed screen otherwise.
/// </summary>
public class CloudHostViewModel : Conductor<CloudBaseViewModel>.Collection.OneActive, IMainScreenTab
{
    private readonly IEvriLixTabVisibilityChecker _visibilityChecker;
    private readonly IEvriLixSubscriptionState _subscriptionState;
    private readonly CloudOnboardInitialViewModel _initialViewModel;
    private readonly CloudOnboardCompletedViewModel _completedViewModel;
    private bool _available;
    private State _state;

    public CloudHostViewModel(
        IEvriLixTabVisibilityChecker visibilityChecker,
        IEvriLixSubscriptionState subscriptionState,
        CloudOnboardInitialViewModel initialViewModel,
        CloudOnboardCompletedViewModel completedViewModel)
    {
        _visibilityChecker = visibilityChecker;
        _subscriptionState = subscriptionState;
        _initialViewModel = initialViewModel;
        _completedViewModel = completedViewModel;
    }

    public int Weight => 5;

    public bool Available
    {
        get => _available;
        // Private setter: only OnTabInitializingAsync changes it, and an unchanged value raises no
        // notification.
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

    public string AutomationId => "CloudHostViewModel";

    public Dock Docking => Dock.Top;

    public bool IsFooter => false;

    public bool IsButton => false;

    public IconTypes IconType => IconTypes.FolderDefault;

    public State State
    {
        get => _state;
        // Same change-only rule: assigning the current value raises no notification.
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

    public string ToolTipText => TranslationKeys.EvriLixTitle.GetEnumValue();

    public async Task OnTabInitializingAsync()
    {
        // The visibility check's answer is stored through the setter, so bound views update only
        // when it differs from the previous value.
        Available = await _visibilityChecker.ShouldShowEvriLixTab();
    }

    /// <summary>
    /// Runs with CancellationToken.None, so this switch cannot be cancelled.
    /// </summary>
    public Task OnNavigationRequested() => ShowScreenForSubscription(CancellationToken.None);

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation runs first, so the conductor is active before a child is activated into
        // it.
        await base.OnActivateAsync(cancellationToken);
        await ShowScreenForSubscription(cancellationToken);
    }

    /// <summary>
    /// IsActive is read at call time. Because only one child is active at once, activating one
    /// screen deactivates the other.
    /// </summary>
    private Task ShowScreenForSubscription(CancellationToken ct)
        => ActivateItemAsync(_subscriptionState.IsActive ? _completedViewModel : _initialViewModel, ct);
}
