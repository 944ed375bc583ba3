/*
 * Keeps the tray's short list of recent connections, showing at most the first three recents as
 * RecentViewModel items. The list is reloaded from the recents manager on activation and on
 * UpdateRecentServers, while RecentsUpdated supplies its own list, which is used directly. Every
 * refresh goes through the dispatcher, rebuilds all items with the current AnalyticsOrigin and
 * recomputes HasRecentConnections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Tray
{
    public class RecentsViewModel : Screen,
        ISubscribedEventHandler<UpdateRecentServers>,
        ISubscribedEventHandler<RecentsUpdated>
    {
        private readonly ICurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _uiVpnConnection;
        private readonly IRecentsManager _recentsManager;
        private readonly IDispatcher _dispatcher;

        private ConnectOrigin _analyticsOrigin;
        private bool _hasRecentConnections;

        public RecentsViewModel(
            ICurrentUser currentUser,
            IEventFacade eventFacade,
            IVpnConnectionController uiVpnConnection,
            IRecentsManager recentsManager,
            IDispatcher dispatcher)
        {
            _currentUser = currentUser;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _recentsManager = recentsManager;
            _dispatcher = dispatcher;
        }

        public BindableCollection<RecentViewModel> Recents { get; } = new BindableCollection<RecentViewModel>();

        /// <summary>
        /// Items only copy this value when they are built, so a change takes effect at the next
        /// refresh and not on items already shown.
        /// </summary>
        public ConnectOrigin AnalyticsOrigin
        {
            get => _analyticsOrigin;
            set
            {
                if (_analyticsOrigin == value)
                {
                    return;
                }

                _analyticsOrigin = value;
                NotifyOfPropertyChange(nameof(AnalyticsOrigin));
            }
        }

        /// <summary>
        /// Set only inside RefreshRecents, so the view is notified only when the list switches
        /// between empty and non-empty.
        /// </summary>
        public bool HasRecentConnections
        {
            get => _hasRecentConnections;
            set
            {
                if (_hasRecentConnections == value)
                {
                    return;
                }

                _hasRecentConnections = value;
                NotifyOfPropertyChange(nameof(HasRecentConnections));
            }
        }

        public async Task Handle(UpdateRecentServers message, CancellationToken cancellationToken)
        {
            // The message's content is not used, and the current list is fetched again from the
            // manager.
            RefreshRecents(await _recentsManager.GetRecents());
        }

        public Task Handle(RecentsUpdated notification, CancellationToken cancellationToken)
        {
            // The notification already carries the list, so no query is made and a completed task
            // is returned.
            RefreshRecents(notification.Recents);
            return Task.CompletedTask;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The base activation finishes before the first load of recents.
            await base.OnActivateAsync(cancellationToken);
            RefreshRecents(await _recentsManager.GetRecents());
        }

        private void RefreshRecents(IEnumerable<LorbeRel.Core.Models.RecentsServers.Recent> recents)
        {
            // Both the collection update and the flag change run inside one dispatcher call, so
            // the view never sees the new items with a stale flag.
            _dispatcher.Invoke(
                () =>
                {
                    // Only the first three recents in the given order are kept, so five recents
                    // give three rows, and each refresh builds new item view models instead of
                    // reusing the old ones.
                    Recents.Update(recents.Take(3).Select(
                        recent => new RecentViewModel(
                            recent: recent,
                            currentUser: _currentUser,
                            eventFacade: _eventFacade,
                            vpnConnectionController: _uiVpnConnection,
                            analyticsOrigin: AnalyticsOrigin)));
                    // This is read from Recents after the update, so an empty input leaves the
                    // flag false.
                    HasRecentConnections = Recents.Any();
                });
        }
    }
}
