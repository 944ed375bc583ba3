/*
 * Hosts the dashboard server list: a grouped collection of connection targets built from the
 * providers, popups for a country or a specialty group, and direct connections. A popup is
 * activated as the conductor's item and is closed when a CloseServersPopup event is handled. The
 * selected group index is remembered while no filter is set and is put back once the filter is
 * cleared, so filtering does not lose the user's place in the full list.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Popups;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList
{
    public class ServerListViewModel : Conductor<Screen>,
        IUiEventHandler<CloseServersPopup>
    {
        private readonly IConnectionTargetProvider[] _providers;
        private readonly IEventFacade _eventFacade;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private int _selectedIndex;
        /// <summary>
        /// This is the index within Data of the last group selected while no filter was set; it
        /// starts at 0.
        /// </summary>
        private int _preservedSelectedIndex;
        private ConnectionTargetGroupedObservableCollection _data;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Returning early on an equal value skips the change notification, and with it a
                // view update.
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                NotifyOfPropertyChange(nameof(SelectedIndex));
            }
        }

        public ConnectionTargetGroupedObservableCollection Data
        {
            get => _data;
            private set
            {
                if (Equals(_data, value)) return;
                _data = value;
                NotifyOfPropertyChange();
            }
        }

        public ServerListViewModel(
            IConnectionTargetProvider[] providers,
            IEventFacade eventFacade,
            IUserDedicatedIpProvider userDedicatedIpProvider)
        {
            _providers = providers;
            _eventFacade = eventFacade;
            _userDedicatedIpProvider = userDedicatedIpProvider;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Data is created at initialization, not in the constructor, so it is null until the
            // conductor initializes.
            Data = new ConnectionTargetGroupedObservableCollection(_providers);
            // The handler is registered through the weak event manager for the Filter property
            // only, so other property changes on Data never reach it.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(Data, FilterPropertyChangedHandler, nameof(Data.Filter));
            return Task.CompletedTask;
        }

        public async Task ShowPopup(object sender, IConnectionTarget dataContext)
        {
            // Any other target type, such as a city or a server, opens no popup.
            switch (dataContext) 
            {
                case SpecialtyGroup specialtyGroup:
                    await ActivateCorrectSpecialtyGroup(specialtyGroup, sender);
                    break;

                case Country country:
                    // Each country gets a new popup view model, which becomes the conductor's
                    // active item.
                    await ActivateItemAsync(new CountryServerPopupViewModel(sender, country, _eventFacade, _providers));
                    break;
            }
        }

        public void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            // Only a move from one selection to another counts. The first selection has nothing
            // removed, so it is not recorded. Nothing is recorded while a filter is set, when
            // indexes would refer to the filtered list.
            if (args.AddedItems.Count > 0 && args.RemovedItems.Count > 0 && Data.Filter.IsNullOrWhiteSpace())
            {
                if (args.AddedItems[0] is IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> group)
                {
                    PreserveSelectedIndex(group);
                }
            }
        }

        public async Task Handle(CloseServersPopup message, CancellationToken cancellationToken)
        {
            // Passing true closes the popup rather than only deactivating it.
            await DeactivateItemAsync(ActiveItem, true, cancellationToken);
        }

        public async Task Connect(IConnectionTarget target)
        {
            // A null target does nothing, and SingleOrDefault throws if more than one provider
            // supports the target.
            if (target != null &&
                _providers.SingleOrDefault(x => x.IsItemSupported(target)) is { } provider)
            {
                await provider.Connect(target);
            }
        }

        private void FilterPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Typing a filter leaves the index alone. Clearing it restores the remembered one: if
            // group 3 is picked, a filter is typed and then cleared, SelectedIndex returns to 3.
            if (Data.Filter.IsNullOrWhiteSpace())
            {
                RestoreSelectedIndex();
            }
        }

        private void RestoreSelectedIndex()
        {
            SelectedIndex = _preservedSelectedIndex;
        }

        private void PreserveSelectedIndex(IReadOnlyObservableGroup<IConnectionTargetGroupKey, IConnectionTarget> @group)
        {
            _preservedSelectedIndex = Data.IndexOf(@group);
        }

        private async Task ActivateCorrectSpecialtyGroup(SpecialtyGroup specialtyGroup, object sender)
        {
            // Only the dedicated IP group needs the user's dedicated IP provider; every other
            // group type uses the general specialty popup.
            if (specialtyGroup.Type == ServerGroup.DedicatedIP)
            {
                await ActivateItemAsync(new DedicatedIpServerPopupViewModel(sender, specialtyGroup, _userDedicatedIpProvider, _providers, _eventFacade));
            }
            else
            {
                await ActivateItemAsync(new SpecialtyServerPopupViewModel(sender, specialtyGroup, _eventFacade, _providers));
            }
        }
    }
}
