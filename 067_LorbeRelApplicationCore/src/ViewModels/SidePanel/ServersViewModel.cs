/*
 * Groups the servers area of the side panel: the element list (regular servers or search results),
 * the search bar and the recents header. Each child is conducted with this screen, so activating
 * or deactivating the servers area carries through to all three. The same instances stay exposed
 * for binding for the screen's lifetime.
 */
using SearchBarViewModel = LorbeRel.Application.ViewModels.Search.SearchBarViewModel;
using AutoMapper;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Core.ViewModels.Search;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class ServersViewModel : Screen
    {
        public ServersViewModel(
            SidePanelElementsViewModel sidePanelServersViewModel,
            SearchBarViewModel searchBarViewModel,
            ServersExpanderHeaderViewModel serversExpanderHeaderViewModel)
        {
            SidePanelElements = sidePanelServersViewModel;
            SearchBar = searchBarViewModel;
            ServersExpanderHeaderViewModel = serversExpanderHeaderViewModel;
            SidePanelElements.ConductWith(this);
            SearchBar.ConductWith(this);
            ServersExpanderHeaderViewModel.ConductWith(this);
        }

        public SidePanelElementsViewModel SidePanelElements { get; }

        public SearchBarViewModel SearchBar { get; }

        public ServersExpanderHeaderViewModel ServersExpanderHeaderViewModel { get; }
    }
}
