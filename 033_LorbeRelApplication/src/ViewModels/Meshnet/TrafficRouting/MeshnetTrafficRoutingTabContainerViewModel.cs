/*
 * Hosts the own-devices and external-devices traffic-routing lists as tabs in a Caliburn.Micro
 * conductor with one active item. The class listens to its own PropertyChanged, so each change of
 * SelectedIndex, whether from the view or from activation, publishes a tab-clicked interaction
 * event for the new index.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.TrafficRouting;
using LorbeRel.Shared;
using MeshnetTrafficRoutingTabId = LorbeRel.Application.Tabs.MeshnetTrafficRoutingTabId;

namespace LorbeRel.Application.ViewModels.Meshnet.TrafficRouting
{
    public class MeshnetTrafficRoutingTabContainerViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly MeshnetMyTrafficRoutingListViewModel _trafficRoutingListViewModel;
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// Starts at 0, which is also the position of the own-devices list in Items.
        /// </summary>
        private int _selectedIndex;

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                // Setting the same index returns early, so reselecting the current tab publishes
                // no event.
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetTrafficRoutingTabContainerViewModel(MeshnetMyTrafficRoutingListViewModel trafficRoutingListViewModel,
            MeshnetExternalTrafficRoutingListViewModel externalTrafficRoutingListViewModel, IEventFacade eventFacade)
        {
            // Each screen's position here is the index compared with MeshnetTrafficRoutingTabId,
            // so reordering this array changes which event a tab reports.
            Items.AddRange(new Screen[] { trafficRoutingListViewModel, externalTrafficRoutingListViewModel });
            _trafficRoutingListViewModel = trafficRoutingListViewModel;
            _eventFacade = eventFacade;
            PropertyChanged += OnPropertyChanged;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // On first activation the index is already 0, so no event fires; after the user has
            // moved to the external tab, activation resets it to 0 and publishes the event for
            // index 0.
            SelectedIndex = Items.IndexOf(_trafficRoutingListViewModel);
            await base.OnActivateAsync(cancellationToken);
        }

        private void RaiseMeshnetTabEvents(int value)
        {
            // An index matching neither tab id publishes nothing; each Publish result goes to
            // SafeIgnore instead of being awaited, so the handler stays synchronous.
            switch (value)
            {
                case (int)MeshnetTrafficRoutingTabId.MyDevices:
                    _eventFacade.Publish(new TrafficRoutingYourDevicesTabClicked()).SafeIgnore();
                    break;
                case (int)MeshnetTrafficRoutingTabId.ExternalDevices:
                    _eventFacade.Publish(new TrafficRoutingExternalDevicesTabClicked()).SafeIgnore();
                    break;
            }
        }

        private void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedIndex))
            {
                RaiseMeshnetTabEvents(SelectedIndex);
            }
        }
    }
}
