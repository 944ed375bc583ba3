/*
 * Drives the server list and hosts at most one popup over it. Commands connect to a target or open
 * a popup for a country or specialty group. Search text arrives as SearchValueChanged events and
 * is written to Data.Filter. A weak handler on Filter then updates FilterState and, when the
 * search is cleared, restores the group selected before the search. Selection changes record that
 * group's index only while no filter is set. Both event subscriptions last only from activation to
 * deactivation.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.EventHandlers;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Settings;
using LorbeRel.Application.ViewModels.Servers.ServerList.CommandParameters;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Popups;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using LorbeRel.Application.Commands;
using Caliburn.Micro;
using DedicatedIpUpsellViewModel = LorbeRel.Application.ViewModels.Settings.DedicatedIpUpsellViewModel;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;

namespace LorbeRel.Application.ViewModels.Servers.ServerList
{
    /// <summary>
    /// Server list conductor. At most one popup (country, specialty or dedicated IP) is active at a
    /// time, because activating a new item closes the current one.
    /// </summary>
    public class ServerListViewModel : Conductor<Screen>
    {
        private readonly IConnectionTargetProvider[] _providers;
        private readonly IEventFacade _eventFacade;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        /// <summary>
        /// Index in Data of the last group selected while unfiltered; it is restored when the
        /// filter is cleared and starts at 0.
        /// </summary>
        private int _preservedSelectedIndex;
        private int _selectedIndex;
        private FilterState _filterState;
        private ConnectionTargetGroupedObservableCollection _data;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Setting the same index raises no change notification.
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                NotifyOfPropertyChange();
            }
        }
        public IAsyncRelayCommand ConnectCommand { get; }

        public IAsyncRelayCommand ShowPopupCommand { get; }

        public FilterState FilterState
        {
            get => _filterState;
            private set
            {
                if (_filterState == value)
                {
                    return;
                }

                _filterState = value;
                NotifyOfPropertyChange();
            }
        }

        public ConnectionTargetGroupedObservableCollection Data
        {
            get => _data;
            private set
            {
                if (object.Equals(_data, value))
                {
                    return;
                }

                _data = value;
                NotifyOfPropertyChange();
            }
        }

        public DedicatedIpUpsellViewModel DedicatedIpUpsellViewModel { get; }

        public ServerListDataTemplateSelector ListItemsDataTemplateSelector { get; }

        public ServerListViewModel(
            IConnectionTargetProvider[] providers,
            DedicatedIpUpsellViewModel dedicatedIpUpsellViewModel,
            IEventFacade eventFacade,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            ServerListDataTemplateSelector listItemsDataTemplateSelector,
            ConnectionTargetGroupedObservableCollection data,
            ICommandFactory commandFactory)
        {
            ListItemsDataTemplateSelector = listItemsDataTemplateSelector;
            _providers = providers;
            _eventFacade = eventFacade;
            _userDedicatedIpProvider = userDedicatedIpProvider;
            DedicatedIpUpsellViewModel = dedicatedIpUpsellViewModel;
            // CanExecute is false when the parameter or its Target is null.
            ConnectCommand = commandFactory.Create<ConnectCommandParameters>(nameof(ConnectCommand), Connect, x => x?.Target != null);
            // No CanExecute predicate is given; targets that are neither a SpecialtyGroup nor a
            // Country are ignored in ShowPopup.
            ShowPopupCommand = commandFactory.Create<ShowConnectionPopupCommandParameters>(nameof(ShowPopupCommand), ShowPopup);
            Data = data;
            
            // weak event manager helps remove listener when class instances get removed from memory
            PropertyChangedEventManager.AddHandler(Data, FilterPropertyChangedHandler, nameof(Data.Filter));
        }

        public void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            // Requiring a removed item skips the first selection, where nothing was deselected.
            // Requiring an empty filter keeps the stored index relative to the unfiltered list.
            if (args.AddedItems.Count > 0
                && args.RemovedItems.Count > 0
                && Data.Filter.IsNullOrWhiteSpace() == true
                && args.AddedItems[0] is IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> group)
            {
                PreserveSelectedIndex(group);
                // Selecting the specialty servers group counts as the user having seen the
                // dedicated IP upsell.
                if (args.AddedItems[0] is SpecialtyServersGroup)
                {
                    DedicatedIpUpsellViewModel.SetSeenByUser();
                }
            }
        }

        /// <summary>
        /// Closes the current popup; popups request this themselves on close and on selection.
        /// </summary>
        public async Task Handle(CloseServersPopup message, CancellationToken cancellationToken) => await DeactivateItemAsync(ActiveItem, close: true, cancellationToken: cancellationToken);

        /// <summary>
        /// The side panel's search bar publishes its text; the list shows what matches it.
        /// </summary>
        public Task Handle(SearchValueChanged message, CancellationToken cancellationToken)
        {
            // The handler registered on Filter in the constructor then recomputes FilterState.
            Data.Filter = message.SearchValue;
            return Task.CompletedTask;
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Matched by the Unsubscribe calls in OnDeactivateAsync, so search text and close
            // requests are ignored while the list is inactive.
            _eventFacade.Subscribe<CloseServersPopup>(Handle);
            _eventFacade.Subscribe<SearchValueChanged>(Handle);
            DedicatedIpUpsellViewModel.UpdateVisibleStatus();
            return Task.CompletedTask;
        }

        private async Task Connect(ConnectCommandParameters parameters, CancellationToken cancellationToken)
        {
            // The provider is chosen by the target itself. SingleOrDefault throws if two providers
            // support the same target, and none supporting it means no connection.
            if (parameters?.Target is not { } target
                || _providers.SingleOrDefault(x => x.IsItemSupported(target)) is not { } connectionTargetProvider)
            {
                return;
            }

            // isSearch is true whenever the filter holds non-whitespace text, so connections made
            // from search results are reported as searches.
            await connectionTargetProvider.Connect(target, parameters.Source, isSearch: Data.Filter.IsNullOrWhiteSpace() == false);
        }

        private async Task ShowPopup(ShowConnectionPopupCommandParameters parameters, CancellationToken cancellationToken)
        {
            // A null parameters object falls to no case and does nothing.
            switch (parameters?.Target)
            {
                case SpecialtyGroup group:
                    await ActivateCorrectSpecialtyGroup(group, parameters.PlacementTarget, parameters.Source);
                    break;
                case Country country:
                    // A new popup is built on each request, so its city list reflects the country
                    // at that moment.
                    await ActivateItemAsync(new CountryServerPopupViewModel(parameters.PlacementTarget, country, _eventFacade, _providers, parameters.Source));
                    break;
            }
        }

        public record ShowConnectionPopupCommandParameters(
            IConnectionTarget Target,
            ConnectionSource Source,
            object PlacementTarget);

        private void FilterPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Empty covers both a search with no matches and no search at all. For example, a
            // filter with no matching entry gives Count 0 and Empty, while clearing the filter
            // overwrites any ResultFound with Empty.
            FilterState = Data.Count > 0 ? FilterState.ResultFound : FilterState.Empty;
            if (Data.Filter.IsNullOrWhiteSpace() == true)
            {
                FilterState = FilterState.Empty;
                // Clearing the search returns the list to the group selected before searching.
                RestoreSelectedIndex();
            }
        }

        private void RestoreSelectedIndex() => SelectedIndex = _preservedSelectedIndex;

        private void PreserveSelectedIndex(IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> group) => _preservedSelectedIndex = Data.IndexOf(group);

        private async Task ActivateCorrectSpecialtyGroup(SpecialtyGroup specialtyGroup, object sender, ConnectionSource connectionSource)
        {
            // Only the DedicatedIP group gets the popup that needs the user's dedicated IP
            // provider; every other specialty group uses the generic specialty popup.
            if (specialtyGroup.Type == ServerGroup.DedicatedIP)
            {
                await ActivateItemAsync(new DedicatedIpServerPopupViewModel(sender, specialtyGroup, _userDedicatedIpProvider, _providers, _eventFacade, connectionSource));
            }
            else
            {
                await ActivateItemAsync(new SpecialtyServerPopupViewModel(sender, specialtyGroup, _eventFacade, _providers, connectionSource));
            }
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Removing the same handlers that were added in OnActivateAsync keeps reactivation
            // from subscribing twice.
            _eventFacade.Unsubscribe<CloseServersPopup>(Handle);
            _eventFacade.Unsubscribe<SearchValueChanged>(Handle);
            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}
