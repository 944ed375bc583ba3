/*
 * Keeps a list of at most five recent connections for the side panel header and lets the user
 * connect to one of them. The list is rebuilt on activation and on UpdateServersMessage by
 * querying the recents manager, and on RecentsUpdated from the message payload. Each rebuild
 * creates fresh row view models and swaps them into Recents on the dispatcher. Every row gets the
 * same delayed-task instance, so its running state is shared across all rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Search;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Resources;
using System.Windows;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class ServersExpanderHeaderViewModel : Screen, 
        IHandle<UpdateServersMessage>,
        IEventHandler<RecentsUpdated>
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IDelayedTask _connectWaitTimer;
        private readonly ITranslationProvider _translationProvider;
        private readonly IRecentsManager _recentsManager;
        private readonly IDispatcher _dispatcher;

        public BindableCollection<SidePanelRecentViewModel> Recents { get; } = new();

        public ServersExpanderHeaderViewModel(
            IUiVpnConnection uiVpnConnection,
            IAppSettingsManager appSettingsManager,
            IDelayedTask connectWaitTimer,
            ITranslationProvider translationProvider,
            IRecentsManager recentsManager,
            IDispatcher dispatcher)
        {
            _uiVpnConnection = uiVpnConnection;
            _appSettingsManager = appSettingsManager;
            _connectWaitTimer = connectWaitTimer;
            _translationProvider = translationProvider;
            _recentsManager = recentsManager;
            _dispatcher = dispatcher;
        }
        
        public async Task Connect(SidePanelRecentViewModel recent, RoutedEventArgs args)
        {
            // The routed event is marked handled before connecting, so handlers further along the
            // route do not process the same click.
            args.Handled = true;
            await recent.Connect();
        }
        
        public async Task HandleAsync(UpdateServersMessage message, CancellationToken cancellationToken) =>
            RefreshRecents(await _recentsManager.GetRecents());

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            RefreshRecents(await _recentsManager.GetRecents());
            await base.OnActivateAsync(cancellationToken);
        }
        public Task Handle(RecentsUpdated notification, CancellationToken token)
        {
            RefreshRecents(notification.Recents);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rows are built on the calling thread, and only the collection swap is marshalled through
        /// the dispatcher.
        /// </summary>
        private void RefreshRecents(IEnumerable<Recent> recents)
        {
            IEnumerable<SidePanelRecentViewModel> preparedRecents = BuildRecents(recents);
            _dispatcher.Invoke(() => { Recents.Update(preparedRecents); });
        }

        private IEnumerable<SidePanelRecentViewModel> BuildRecents(IEnumerable<Recent> recents)
        {
            var recentList = new List<SidePanelRecentViewModel>();
            // A view model is created for every recent, each with its own descriptor for the
            // "recent" heading. All of them receive the same timer, so a pending connect from any
            // row causes clicks on the other rows to be ignored until it fires.
            recentList.AddRange(
                recents.Select(recent => new SidePanelRecentViewModel(recent,
                    _uiVpnConnection,
                    _appSettingsManager,
                    new SidePanelGroupDescriptor(TranslationKeys.RecentCaps, _translationProvider),
                    _connectWaitTimer)));

            // Only the first five rows are kept, in the order the recents arrived. For example,
            // eight recents give five rows.
            return recentList.Take(5);
        }
    }
}
