/*
 * Hosts two child screens, blocked referrers and allowed referrers, as tabs under a conductor, and
 * keeps each child's active state in step with SelectedIndex. The constructor subscribes the class
 * to its own PropertyChanged, so any SelectedIndex change runs HandleTabChange, which tells each
 * child whether its tab is now shown. UpdateScreen starts the blocked view's timer when that tab
 * is selected and applies the default tab once per instance. The parent forwards the list height,
 * which is clamped to a minimum, and timer and window-disabled signals to the children.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Shared;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;

public class ThreatProtectionWebScreenEnabledViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly ThreatProtectionWebBlockedReferrersViewModel _blockedReferrersView;
    private readonly ThreatProtectionWebAllowedReferrersViewModel _allowedReferrersView;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Floor for the list height passed to both children: a request of 150 becomes 200, while 350
    /// passes through unchanged.
    /// </summary>
    private const int MinListHeight = 200;
    /// <summary>
    /// One-shot flag: once SetDefaultTabSelectedIndex has run, later calls return at once, so a tab
    /// the user picked is not reset by later UpdateScreen calls.
    /// </summary>
    private bool _isIndexAlreadySet;

    /// <summary>
    /// These constants match the positions set by the AddRange call in the constructor: blocked
    /// first at 0, allowed second at 1.
    /// </summary>
    private const int BlockedTabIndex = 0;
    private const int AllowedTabIndex = 1;

    private int _selectedIndex;

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value)
                return;

            _selectedIndex = value;
            NotifyOfPropertyChange();
        }
    }

    public ThreatProtectionWebScreenEnabledViewModel(IEventFacade eventFacade,
        ThreatProtectionWebBlockedReferrersViewModel blockedReferrersView,
        ThreatProtectionWebAllowedReferrersViewModel allowedReferrersView)
    {
        _eventFacade = eventFacade;
        _blockedReferrersView = blockedReferrersView;
        _allowedReferrersView = allowedReferrersView;

        // The order matters: BlockedTabIndex and AllowedTabIndex assume the blocked view sits at
        // index 0 and the allowed view at index 1.
        Items.AddRange([_blockedReferrersView, _allowedReferrersView]);
        PropertyChanged += OnPropertyChanged;
    }

    public void SetListHeight(double height)
    {
        double listHeight = height < MinListHeight ? MinListHeight : height;

        _blockedReferrersView.SetListHeight(listHeight);
        _allowedReferrersView.SetListHeight(listHeight);
    }

    public void HandleUJEvents()
    {
        // Returns without publishing unless UserInteractionChecker, given the name
        // SetDefaultTabSelectedIndex, reports a UI click.
        if (!UserInteractionChecker.IsUiClick(nameof(SetDefaultTabSelectedIndex)))
            return;
        
        if (Items.IndexOf(_blockedReferrersView) == SelectedIndex)
            _ = _eventFacade.Publish(new ThreatProtectionBlockedReferrersTabClicked()).SafeIgnore();
        else if (Items.IndexOf(_allowedReferrersView) == SelectedIndex)
            _ = _eventFacade.Publish(new ThreatProtectionAllowedReferrersTabClicked()).SafeIgnore();
    }

    public void UpdateScreen()
    {
        // The timer is started only while the blocked tab is selected; on a fresh instance the
        // index is 0, so the first call starts it.
        if (SelectedIndex == BlockedTabIndex)
            _blockedReferrersView.SetUpdateTimer(true);

        SetDefaultTabSelectedIndex();
    }

    public void DisableTimer()
    {
        _blockedReferrersView.SetUpdateTimer(false);
    }

    public void ParentWindowDisabled()
    {
        _blockedReferrersView.TabToggled(false);
    }

    /// <summary>
    /// NoInlining keeps this method as its own stack frame, so its name stays visible to the check
    /// in HandleUJEvents.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDefaultTabSelectedIndex()
    {
        if (_isIndexAlreadySet)
            return;

        _isIndexAlreadySet = true;
        // On the first call SelectedIndex is already 0, so the setter makes no change and raises
        // no notification. The explicit notification below still triggers HandleTabChange, which
        // marks the blocked tab active.
        SelectedIndex = Items.IndexOf(_blockedReferrersView);
        NotifyOfPropertyChange(nameof(SelectedIndex));
    }

    private void HandleTabChange()
    {
        // Each child is told true only when its own index is selected; an index other than 0 or 1
        // turns both off.
        _blockedReferrersView.TabToggled(SelectedIndex == BlockedTabIndex);
        _allowedReferrersView.TabToggled(SelectedIndex == AllowedTabIndex);
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SelectedIndex))
            HandleTabChange();
    }
}
