/*
 * Hosts the side panel's servers section. It takes the elements view, search bar, recents list and
 * the two section headers as children and conducts them with itself, so they follow its lifecycle.
 * It keeps the recents and servers expanded flags opposite, like an accordion. On activation, and
 * again whenever IsServersExpanded changes, it publishes a ViewModelStateChanged message carrying
 * itself. On activation it also tells the recents list and the elements view whether its parent is
 * the dashboard's VPNViewModel; any other parent counts as the tray.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.DashboardOld.Messages;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Shared;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.DashboardOld.VPN;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class ServersViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Starts false while _isRecentsExpanded starts true, so recents is the open section until
        /// a setter runs.
        /// </summary>
        private bool _isServersExpanded;

        public bool IsRecentsExpanded
        {
            get => _isRecentsExpanded;
            set
            {
                // The guard is what ends the mutual calls between the two setters. Example:
                // setting false stores false, collapses the recents header, expands the servers
                // header and sets IsServersExpanded to true; that setter then tries
                // IsRecentsExpanded = false and returns here.
                if (_isRecentsExpanded == value)
                {
                    return;
                }

                Set(ref _isRecentsExpanded, value);

                RecentConnectionsHeaderViewModel.IsExpanded = IsRecentsExpanded;
                ServersHeaderViewModel.IsExpanded = !IsRecentsExpanded;
                IsServersExpanded = !IsRecentsExpanded;

                NotifyOfPropertyChange(nameof(IsRecentsExpanded));
            }
        }

        public bool IsServersExpanded
        {
            get => _isServersExpanded;
            set
            {
                if (_isServersExpanded == value)
                {
                    return;
                }

                Set(ref _isServersExpanded, value);

                RecentConnectionsHeaderViewModel.IsExpanded = !IsServersExpanded;
                ServersHeaderViewModel.IsExpanded = IsServersExpanded;
                // Assigning back through the other property keeps both flags opposite; the other
                // setter finds its value already equal and stops the recursion.
                IsRecentsExpanded = !IsServersExpanded;

                NotifyOfPropertyChange(nameof(IsServersExpanded));
            }
        }

        public SidePanelElementsViewModel SidePanelElements { get; }

        public SearchBarViewModel SearchBar { get; }

        public RecentsViewModel Recents { get; }

        public RecentConnectionsHeaderViewModel RecentConnectionsHeaderViewModel { get; }

        public ServersHeaderViewModel ServersHeaderViewModel { get; }

        public ServersViewModel(SidePanelElementsViewModel sidePanelServersViewModel
            , SearchBarViewModel searchBarViewModel
            , RecentsViewModel recents
            , RecentConnectionsHeaderViewModel recentConnectionsHeaderViewModel
            , ServersHeaderViewModel serversHeaderViewModel
            , IEventFacade eventFacade)
        {
            SidePanelElements = sidePanelServersViewModel;
            SearchBar = searchBarViewModel;
            Recents = recents;
            RecentConnectionsHeaderViewModel = recentConnectionsHeaderViewModel;
            ServersHeaderViewModel = serversHeaderViewModel;
            _eventFacade = eventFacade;

            // ConductWith ties each child's activation and deactivation to this screen.
            SidePanelElements.ConductWith(this);
            SearchBar.ConductWith(this);
            Recents.ConductWith(this);
            // Tray is only a default; each activation replaces it based on the current Parent.
            Recents.AnalyticsOrigin = ConnectOrigin.Tray;
            RecentConnectionsHeaderViewModel.ConductWith(this);
            ServersHeaderViewModel.ConductWith(this);
            
            // Listens to its own notifications so that each PropertyChanged raised for
            // IsServersExpanded republishes the state message.
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// True, so recents is expanded initially; field initialisers run before the constructor
        /// body.
        /// </summary>
        private bool _isRecentsExpanded = true;

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Publishes on each activation, not only on changes, so subscribers get the state when
            // the panel is shown.
            ReportServersListIsExpandedState();

            // Re-evaluated on every activation, so it follows whatever Parent is at that moment.
            Recents.AnalyticsOrigin = GetConnectOrigin();

            // Set before base activation, because the elements view copies this flag to its lists
            // only when it is first initialised.
            SidePanelElements.IsFromDashboard = Parent is VPNViewModel;

            await base.OnActivateAsync(cancellationToken);
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsServersExpanded))
            {
                ReportServersListIsExpandedState();
            }
        }

        private void ReportServersListIsExpandedState()
        {
            // Not awaited. The message carries only a reference to this view model, not the flag
            // values.
            _eventFacade.PublishOnUIThreadAsync(new ViewModelStateChanged
                {
                    ViewModel = this
                })
                .SafeIgnore();
        }

        private ConnectOrigin GetConnectOrigin()
        {
            // Any parent other than VPNViewModel, including none, counts as the tray.
            if (!(Parent is VPNViewModel))
            {
                return ConnectOrigin.Tray;
            }

            return ConnectOrigin.Dashboard;
        }
    }
}
