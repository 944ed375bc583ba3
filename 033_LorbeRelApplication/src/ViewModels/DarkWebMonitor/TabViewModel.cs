/*
 * Hosts the view for one subscription, with a Leaks tab and an Archive tab, and conducts the two
 * tab screens so that one is active at a time. PrepareScreen stores the subscription and the
 * parent breadcrumb, then pushes the subscription's active and archived breaches into both tabs.
 * An ActiveBreachCountChanged message later refetches the subscription by email and pushes them
 * again. The breadcrumb Title is the subscription's email. A tab switch recolours the Leaks badge
 * and, when it comes from a UI click, publishes a journey event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Tabs;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.DarkWebMonitor;
using VpnEnums = LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    public class TabViewModel
        : Conductor<Screen>.Collection.OneActive,
            LorbeRel.Core.Interfaces.Messaging.IUiEventHandler<ActiveBreachCountChanged>,
            IBreadcrumb
    {
        private LeaksViewModel _leaksViewModel;
        private ArchiveViewModel _archiveViewModel;
        private IDarkWebMonitorManager _darkWebMonitorManager;
        private IEventFacade _eventFacade;

        /// <summary>
        /// Stays null until PrepareScreen runs. While it is null, the message handler and
        /// UpdateBreaches do nothing.
        /// </summary>
        private DarkWebMonitorSubscription? _subscription;
        private int _selectedIndex;
        private IBreadcrumb? _parentCrumb;

        public TabViewModel(
            LeaksViewModel leaksViewModel,
            ArchiveViewModel archiveViewModel,
            IDarkWebMonitorManager darkWebMonitorManager,
            IEventFacade eventFacade)
        {
            _leaksViewModel = leaksViewModel;
            _archiveViewModel = archiveViewModel;
            _darkWebMonitorManager = darkWebMonitorManager;
            _eventFacade = eventFacade;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                NotifyOfPropertyChange();
            }
        }

        public IBreadcrumb? ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange();
            }
        }

        public string? Title
        {
            // Derived from the subscription's email. The setter stores nothing and only raises a
            // notification when the value differs from the current email.
            get => _subscription?.Email;
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        private DarkWebMonitorSubscription? Subscription
        {
            get => _subscription;
            set
            {
                if (Equals(_subscription, value))
                {
                    return;
                }

                _subscription = value;
                // Title is derived from this field, so its notification is raised here as well.
                NotifyOfPropertyChange(nameof(Title));
                NotifyOfPropertyChange();
            }
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The order fixes the tab positions: Leaks first, Archive second.
            Items.AddRange(
                [
                    _leaksViewModel,
                    _archiveViewModel
                ]);

            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Each activation returns to the Leaks tab, whichever tab was open before.
            SetDefaultTabSelectedIndex();

            await base.OnActivateAsync(cancellationToken);
        }

        public void HandleTabChange()
        {
            // This overrides the state that UpdateBadge chose from the breach count. While Archive
            // is active the badge is Default even with active breaches, and returning to Leaks
            // makes it Primary even with zero breaches.
            _leaksViewModel.BadgeState = ActiveItem is ArchiveViewModel
                ? Melranex.UI.Controls.Controls.State.Default
                : Melranex.UI.Controls.Controls.State.Primary;

            RaiseUserJourneyEvents();
        }

        public async Task OnMoveToArchiveClick(DarkWebMonitorBreach selectedBreach)
        {
            // Subscription! assumes PrepareScreen has already run. The clear request is awaited
            // before the analytics and journey events are sent.
            await _eventFacade.PublishAsync(
                new DarkWebMonitorClearRequested(
                    selectedBreach.SourceID,
                    Subscription!.Id),
                default);

            _eventFacade.PublishAndForget(
                new AnalyticsEvent(
                    VpnEnums.UIAnalyticItemType.Button,
                    "move_leak_to_archive",
                    "DWM_leaksScreen"),
                default);

            _eventFacade.PublishAndForget(
                new MoveToArchiveClicked(),
                default);
        }

        public static void OnRequestBringIntoView(RequestBringIntoViewEventArgs e)
        {
            // Marking the routed request handled stops ancestors such as a scroll viewer from
            // scrolling the requesting element into view.
            e.Handled = true;
        }

        public Task PrepareScreen(IBreadcrumb parent, DarkWebMonitorSubscription subscription)
        {
            Subscription = subscription;
            ParentCrumb = parent;
            UpdateBreaches();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The message content is not read. The subscription is refetched by its current email, and
        /// the full breach lists are handed to both tabs again.
        /// </summary>
        public async Task Handle(ActiveBreachCountChanged message, CancellationToken cancellationToken)
        {
            if (Subscription == null)
            {
                return;
            }

            Subscription = await _darkWebMonitorManager.GetSubscriptionByEmail(Subscription.Email);
            UpdateBreaches();
        }

        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers.
        /// RaiseUserJourneyEvents passes this method's name to UserInteractionChecker.IsUiClick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultTabSelectedIndex()
        {
            ActiveItem = _leaksViewModel;
        }

        private void RaiseUserJourneyEvents()
        {
            // Tab changes that UserInteractionChecker does not judge to be UI clicks publish no
            // journey event.
            if (!UserInteractionChecker.IsUiClick(nameof(SetDefaultTabSelectedIndex)))
            {
                return;
            }

            _eventFacade.PublishAndForget<IUserJourneyEvent>(
                ActiveItem is LeaksViewModel
                    ? new LeaksTabClicked()
                    : new ArchiveTabClicked(),
                default);
        }

        private void UpdateBreaches()
        {
            if (Subscription == null)
            {
                return;
            }

            // Leaks receives only a flag for whether archived breaches exist, while Archive
            // receives the full archived array.
            _leaksViewModel.UpdateBreaches(Subscription.ActiveBreaches, Subscription.ArchivedBreaches.Length != 0);
            _archiveViewModel.UpdateBreaches(Subscription.ArchivedBreaches);
        }
    }
}
