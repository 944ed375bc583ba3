/*
 * Builds a side panel screen whose five child view models are conducted with it from the
 * constructor onward. They therefore follow its activation and deactivation without waiting for
 * initialization. Recents and server list sit behind notifying properties, while the other three
 * are fixed for the panel's lifetime.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Connection;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using LorbeRel.Application.ViewModels.Servers.Recents;
using LorbeRel.Application.ViewModels.Servers.ServerList;

namespace LorbeRel.Application.ViewModels.Dashboard;

/// <summary>
/// Side panel grouping connection state, dedicated IP, recents, the search bar and server list.
/// </summary>
public class ServerPanelViewModel : Screen
{
    public ConnectionStateContainerViewModel ConnectionStateContainerViewModel { get; }

    public SidePanelDedicatedIPViewModel DedicatedIPViewModel { get; }

    public SearchBarViewModel SearchBar { get; }

    private RecentsViewModel _recentsViewModel;
    public RecentsViewModel RecentsViewModel
    {
        get => _recentsViewModel;
        set
        {
            // Returns early on the same reference or on two nulls, so views are not told to rebind
            // an unchanged panel.
            if (Equals(_recentsViewModel, value))
            {
                return;
            }

            _recentsViewModel = value;
            NotifyOfPropertyChange(nameof(RecentsViewModel));
        }
    }

    private ServerListViewModel _serverListViewModel;
    public ServerListViewModel ServerListViewModel
    {
        get => _serverListViewModel;
        set
        {
            if (Equals(_serverListViewModel, value))
            {
                return;
            }

            _serverListViewModel = value;
            NotifyOfPropertyChange(nameof(ServerListViewModel));
        }
    }

    public ServerPanelViewModel(
        ConnectionStateContainerViewModel connectionStateContainerViewModel,
        SidePanelDedicatedIPViewModel dedicatedIPViewModel,
        RecentsViewModel recentsViewModel,
        ServerListViewModel serverListViewModel,
        SearchBarViewModel searchBar
    )
    {
        SearchBar = searchBar;
        ConnectionStateContainerViewModel = connectionStateContainerViewModel;
        DedicatedIPViewModel = dedicatedIPViewModel;
        // These go through the notifying setters, but no binding is attached yet, so the
        // notifications have no listener. The backing fields are set before the ConductWith calls
        // below read the properties.
        RecentsViewModel = recentsViewModel;
        ServerListViewModel = serverListViewModel;

        ConnectionStateContainerViewModel.ConductWith(this);
        DedicatedIPViewModel.ConductWith(this);
        RecentsViewModel.ConductWith(this);
        ServerListViewModel.ConductWith(this);
        SearchBar.ConductWith(this);
    }
}
