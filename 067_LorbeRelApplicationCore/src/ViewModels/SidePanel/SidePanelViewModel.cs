/*
 * Composes the side panel from a server list view model and a search bar view model. ConductWith
 * from Caliburn.Micro ties each child's activation, deactivation and closing to this screen's own
 * lifecycle.
 */
using SidePanelElementsViewModel = LorbeRel.Application.ViewModels.SidePanel.SidePanelElementsViewModel;
using SearchBarViewModel = LorbeRel.Application.ViewModels.Search.SearchBarViewModel;
using Caliburn.Micro;
using JetBrains.Annotations;
using LorbeRel.Application.Core.ViewModels.Search;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelViewModel : Screen
    {
        public SidePanelViewModel(SidePanelElementsViewModel sidePanelServersViewModel, SearchBarViewModel searchBarViewModel)
        {
            SidePanelServers = sidePanelServersViewModel;
            SearchBar = searchBarViewModel;

            SidePanelServers.ConductWith(this);
            SearchBar.ConductWith(this);
        }

        public SidePanelElementsViewModel SidePanelServers { [UsedImplicitly] get; }
        public SearchBarViewModel SearchBar { [UsedImplicitly] get; }
    }
}
