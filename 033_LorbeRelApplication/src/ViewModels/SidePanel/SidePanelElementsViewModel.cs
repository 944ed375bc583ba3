/*
 * Holds the side panel's two lists, the regular servers and the search results, and tracks which
 * one applies: each SearchState message sets SearchActive from its SearchOpen value. It conducts
 * both lists with itself. On first initialisation it passes its IsFromDashboard flag down to them.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Search;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class SidePanelElementsViewModel : Screen, ISubscribedUiEventHandler<SearchState>,
        BrareVan.Communication.InProcess.ISubscribedUiEventHandler<SearchState>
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

        public bool IsFromDashboard
        {
            get => _isFromDashboard;
            set
            {
                if(_isFromDashboard == value)
                {
                    return;
                }

                _isFromDashboard = value;
                NotifyOfPropertyChange(nameof(IsFromDashboard));
            }
        }

        public bool SearchActive
        {
            get => _searchActive;
            set
            {
                if (_searchActive == value)
                {
                    return;
                }

                _searchActive = value;
                NotifyOfPropertyChange(nameof(SearchActive));
            }
        }

        protected override async Task OnInitializeAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Copied only here. A later change to IsFromDashboard raises a notification but does
            // not reach Servers or SearchServers, so the flag must be set before first activation.
            Servers.IsFromDashboard = IsFromDashboard;
            SearchServers.IsFromDashboard = IsFromDashboard;
            await base.OnInitializeAsync(cancellationToken);
        }

        public Task Handle(SearchState message, System.Threading.CancellationToken cancellationToken)
        {
            // Completes synchronously. SearchActive's guard keeps a repeated state from raising
            // another notification.
            SearchActive = message.SearchOpen;
            return Task.CompletedTask;
        }

        private bool _isFromDashboard;
        private bool _searchActive;
    }
}
