/*
 * Keeps the tray's list of recent connections, showing at most the first five entries. The list is
 * rebuilt on three triggers: screen activation and an UpdateServersMessage both fetch the current
 * recents from the recents manager, while a RecentsUpdated notification carries the list itself.
 * All three paths end in RefreshRecents, which replaces the bound collection on the dispatcher and
 * recomputes HasRecentConnections from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class RecentsViewModel : Screen, IHandle<UpdateServersMessage>,
        IEventHandler<RecentsUpdated>
    {
        private bool _hasRecentConnections;
        private readonly CurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _settings;
        private readonly IRecentsManager _recentsManager;
        private readonly IDispatcher _dispatcher;

        public BindableCollection<RecentViewModel> Recents { get; } = new BindableCollection<RecentViewModel>();

        public RecentsViewModel(CurrentUser currentUser, IEventFacade eventFacade, IUiVpnConnection uiVpnConnection, IAppSettingsManager settings, IRecentsManager recentsManager, IDispatcher dispatcher)
        {
            _currentUser = currentUser;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _settings = settings;
            _recentsManager = recentsManager;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Only RefreshRecents sets this, right after filling Recents, so after each refresh it is
        /// true exactly when the collection has at least one entry.
        /// </summary>
        public bool HasRecentConnections
        {
            get => _hasRecentConnections;
            private set => Set(ref _hasRecentConnections, value);
        }

        public async Task HandleAsync(UpdateServersMessage message, CancellationToken cancellationToken)
        {
            // Re-reads recents from the manager, since this message carries no recents of its own.
            var recents = await _recentsManager.GetRecents();
            RefreshRecents(recents);
        }

        public Task Handle(RecentsUpdated notification, CancellationToken cancellationToken)
        {
            // Uses the list carried by the notification and does no lookup, so the handler
            // finishes synchronously.
            RefreshRecents(notification.Recents);

            return Task.CompletedTask;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            var recents = await _recentsManager.GetRecents();
            RefreshRecents(recents);
        }

        /// <summary>
        /// The collection update and the flag update run together inside one dispatcher call, so
        /// the UI never sees new items with a stale flag. Example: seven recents give five view
        /// models and HasRecentConnections true; an empty list clears Recents and sets the flag
        /// false.
        /// </summary>
        private void RefreshRecents(IEnumerable<Recent> recents)
        {
            _dispatcher.Invoke(() =>
            {
                // Each shown recent gets a new RecentViewModel built with the same user, event
                // facade, connection and settings services held here.
                Recents.Update(recents.Take(5).Select(recent => new RecentViewModel(recent, _currentUser, _eventFacade, _uiVpnConnection, _settings)));
                HasRecentConnections = Recents.Any();
            });
        }
    }
}
