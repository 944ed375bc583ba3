/*
 * Keeps Recents, a bindable list of at most three recent-connection view models, in step with the
 * recents manager. Activation and UpdateRecentServers both read the list from the manager, while
 * RecentsUpdated carries the list with it. Every path ends in RefreshRecents, which queues the
 * rebuild on the dispatcher at application-idle priority, so the collection is changed on the UI
 * thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Caliburn.Micro;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Login;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Messages.RecentsServers;

namespace LorbeRel.Application.ViewModels.Dashboard.Recents
{
    public class RecentsViewModel : Screen, ISubscribedEventHandler<UpdateRecentServers>, ISubscribedEventHandler<RecentsUpdated>
    {
        private readonly IDispatcher _dispatcher;
        private readonly ICurrentUser _currentUser;
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _uiVpnConnection;
        private readonly IRecentsManager _recentsManager;
        
        public BindableCollection<RecentViewModel> Recents { get; } = new();

        public RecentsViewModel(
            IDispatcher dispatcher,
            ICurrentUser currentUser,
            IEventFacade eventFacade,
            IVpnConnectionController uiVpnConnection,
            IRecentsManager recentsManager)
        {
            _dispatcher = dispatcher;
            _currentUser = currentUser;
            _eventFacade = eventFacade;
            _uiVpnConnection = uiVpnConnection;
            _recentsManager = recentsManager;
        }

        public async System.Threading.Tasks.Task Handle(UpdateRecentServers message, CancellationToken cancellationToken)
        {
            // The message is used only as a trigger; the list itself comes from the manager.
            RefreshRecents(await _recentsManager.GetRecents());
        }
        
        public System.Threading.Tasks.Task Handle(RecentsUpdated notification, CancellationToken cancellationToken)
        {
            // No manager call is needed here, and the task completes at once because the rebuild
            // is only queued.
            RefreshRecents(notification.Recents);
            return System.Threading.Tasks.Task.CompletedTask;
        }
        
        protected override async System.Threading.Tasks.Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Base activation runs first, then the list is loaded.
            await base.OnActivateAsync(cancellationToken);
            RefreshRecents(await _recentsManager.GetRecents());
        }

        private void RefreshRecents(IEnumerable<LorbeRel.Core.Models.RecentsServers.Recent> recents)
        {
            // ApplicationIdle is cast to int because this dispatcher takes a numeric priority.
            _dispatcher.Invoke(() =>
            {
                // The query is lazy, so it runs inside the callback and keeps the first three
                // items in their given order: five recents give three rows, and none gives an
                // empty list.
                Recents.Update(recents.Take(3)
                    .Select<Recent, RecentViewModel>(recent => new RecentViewModel(
                        recent,
                        _currentUser,
                        _eventFacade,
                        _uiVpnConnection,
                        ConnectOrigin.RecentsListDashboard)));
            }, (int)DispatcherPriority.ApplicationIdle);
        }
    }
}
