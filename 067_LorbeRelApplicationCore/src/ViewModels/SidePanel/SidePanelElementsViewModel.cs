/*
 * Holds the regular server list and the search results side by side and tracks whether search is
 * open. A SearchStateMessage updates SearchActive and raises a property change. Both child screens
 * are conducted with this one, so their activation follows it.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Core.Messages.Search;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelElementsViewModel : Screen, IHandle<SearchStateMessage>
    {
        public SidePanelElementsViewModel(
            SidePanelServersViewModel servers,
            SearchResultsViewModel searchServers)
        {
            Servers = servers;
            SearchServers = searchServers;
            Servers.ConductWith(this);
            SearchServers.ConductWith(this);
        }

        public SidePanelServersViewModel Servers { get; }
        public SearchResultsViewModel SearchServers { get; }

        private bool _searchActive;

        public bool SearchActive
        {
            get => _searchActive;
            set => Set(ref _searchActive, value);
        }

        public async Task HandleAsync(SearchStateMessage message, CancellationToken cancellationToken)
        {
            SearchActive = message.SearchOpen;
            await Task.CompletedTask;
        }
    }
}
