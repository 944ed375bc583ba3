/*
 * Hosts the two meshnet device tabs as a one-active conductor: personal devices at index 0 and
 * external devices at index 1. Each activation resets SelectedIndex to 0 and activates that tab. A
 * handler on the class's own PropertyChanged sends a screen analytics event whenever SelectedIndex
 * actually changes. HandleUJEvents separately publishes a tab-clicked interaction event for the
 * selected tab, but only when the user-interaction check reports a UI click. InviteDevice raises
 * the invite modal through the event facade on the UI thread.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;
using System.Threading;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public class MeshnetTabContainerViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly IEventFacade _eventFacade;
        private readonly MeshnetMyDevicesListViewModel _meshnetMyDevicesListViewModel;
        private readonly MeshnetExternalDevicesListViewModel _meshnetExternalDevicesListViewModel;
        private int _selectedIndex;


        public MeshnetTabContainerViewModel(IEventFacade eventFacade,
            MeshnetMyDevicesListViewModel meshnetMyDevicesListViewModel,
            MeshnetExternalDevicesListViewModel meshnetExternalDevicesListViewModel)
        {
            _meshnetMyDevicesListViewModel = meshnetMyDevicesListViewModel;
            _meshnetExternalDevicesListViewModel = meshnetExternalDevicesListViewModel;
            // The order added here fixes the indexes that RaiseMeshnetTabEvents hard-codes as 0
            // and 1. Reordering these items would send the wrong screen names.
            Items.AddRange(new Screen[]
            {
                meshnetMyDevicesListViewModel,
                meshnetExternalDevicesListViewModel
            });
            _eventFacade = eventFacade;
            // The subscription is made in the constructor, so every later SelectedIndex change is
            // reported, including the reset during activation.
            PropertyChanged += OnPropertyChanged;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Every activation returns to the first tab. If the index was already 0, no change is
            // raised and no analytics event is sent. The selected tab is the one shown.
            SetDefaultTabSelectedIndex();
            // Right after the reset, SelectedIndex is 0, so this activates the personal devices
            // tab.
            await ActivateItemAsync(Items[SelectedIndex], cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value)
                {
                    return;
                }

                _selectedIndex = value;
                NotifyOfPropertyChange(nameof(SelectedIndex));
            }
        }

        public async Task InviteDevice()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetInviteModal());
        }

        private void RaiseMeshnetTabEvents(int index)
        {
            // Any index other than 0 or 1 sends no event.
            switch (index)
            {
                case 0:
                    _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.MeshnetScreen, "your_devices", "meshnet_screen")).SafeIgnore();
                    break;

                case 1:
                    _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.MeshnetScreen, "external_devices", "meshnet_screen")).SafeIgnore();
                    break;
            }
        }
        public void HandleUJEvents()
        {
            // The checker is given this class's reset method name. Unless it reports a UI click,
            // nothing is published.
            if (!UserInteractionChecker.IsUiClick(nameof(SetDefaultTabSelectedIndex))) return;

            // The indexes are looked up at runtime rather than assumed. A selected index that
            // matches neither tab publishes nothing.
            if (Items.IndexOf(_meshnetMyDevicesListViewModel) == SelectedIndex)
            {
                _eventFacade.Publish(new MeshnetMyDevicesTabClicked()).SafeIgnore();
            }
            else if (Items.IndexOf(_meshnetExternalDevicesListViewModel) == SelectedIndex)
            {
                _eventFacade.Publish(new MeshnetExternalDevicesTabClicked()).SafeIgnore();
            }
        }

        /// <summary>
        /// The attribute stops the JIT from inlining this method, so it always stays as its own
        /// frame on the call stack.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetDefaultTabSelectedIndex()
        {
            SelectedIndex = 0;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Because the setter skips equal values, selecting the tab that is already active
            // sends no screen event.
            if (e.PropertyName == nameof(SelectedIndex))
            {
                RaiseMeshnetTabEvents(SelectedIndex);
            }
        }
    }
}
