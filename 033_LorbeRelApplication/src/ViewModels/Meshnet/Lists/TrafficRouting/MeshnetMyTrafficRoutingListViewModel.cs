/*
 * Presents the user's own meshnet devices, those flagged IsLocal, as a traffic-routing tab, and
 * lets the user start or stop routing through one of them. Filter chooses between every local,
 * non-empty device and only local devices that are online, support routing and have a peer that
 * allows it, depending on ShowOnlyDevicesYouCanRouteTraffic. Changes to that flag are picked up by
 * this object's own PropertyChanged handler, which publishes an on or off event. StartRouting
 * records the click, stops if the validator refuses, clears any other device's connecting flag,
 * marks the chosen device and passes its public key to MeshnetTrafficRoutingConnector. StopRouting
 * publishes its event and passes the device IP to the connector. The tab title comes from the
 * YourDevices translation and is refreshed on each language change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.TrafficRouting;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;
using IMeshnetTrafficRoutingValidator = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetTrafficRoutingValidator;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting
{
    public sealed class MeshnetMyTrafficRoutingListViewModel : DeviceListViewModel
    {
        /// <summary>
        /// Resolved when the object is created from a different translation key than the external
        /// tab, and re-resolved by HandleLanguageChanged.
        /// </summary>
        private string _name = TranslationKeys.YourDevices.GetValue();
        private bool _showOnlyDevicesYouCanRouteTraffic;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly MeshnetTrafficRoutingConnector _router;
        /// <summary>
        /// Consulted on every StartRouting call; a false result ends the call after the click event
        /// has already been published.
        /// </summary>
        private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;

        public override string AutomationId => "MeshnetMyTrafficRoutingTab";

        public override string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowOnlyDevicesYouCanRouteTraffic
        {
            get => _showOnlyDevicesYouCanRouteTraffic;
            set
            {
                if (_showOnlyDevicesYouCanRouteTraffic == value)
                {
                    return;
                }

                _showOnlyDevicesYouCanRouteTraffic = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetMyTrafficRoutingListViewModel(
            MeshnetDeviceModelList devices,
            IEventFacade eventFacade,
            MeshnetTrafficRoutingConnector router,
            ITranslationProvider translationProvider,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator,
            IMeshnetDeviceHandler meshnetDeviceHandler)
            : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
        {
            _eventFacade = eventFacade;
            _router = router;
            _documentationUrlsHandler = documentationUrlsHandler;
            _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
            // Self-subscription so any change to the filter flag, from the view or from code,
            // publishes a toggle event.
            PropertyChanged += OnPropertyChanged;
            translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public async Task StartRouting(MeshnetDeviceModel device)
        {
            // Published and awaited before validation, so refused attempts are still recorded.
            await _eventFacade.Publish(new MyDeviceStartRoutingClicked());
            if (!await _meshnetTrafficRoutingValidator.CanStartTrafficRouting())
            {
                return;
            }

            // Clears every device still marked as connecting so that only the newly chosen device
            // carries the flag. The chosen device itself is cleared here if needed and set on the
            // next line.
            Devices
                .Where(d => d.ConnectingToPeer)
                .AsParallel()
                .ForAll(d => d.ConnectingToPeer = false);
            device.ConnectingToPeer = true;
            // Routing starts by public key after the UI flag is set; StopRouting identifies the
            // device by IP instead.
            await _router.StartRouting(device.PublicKey);
        }

        /// <summary>
        /// Does not consult the validator or touch ConnectingToPeer.
        /// </summary>
        public async Task StopRouting(MeshnetDeviceModel device)
        {
            await _eventFacade.Publish(new MyDeviceStopRoutingClicked());
            await _router.StopRouting(device.DeviceIp);
        }

        public async Task OpenWhatTrafficRoutingPage()
        {
            // Fire-and-forget publish: the page opens without waiting for the event.
            _eventFacade.Publish(new MeshnetYourDeviceWhatTrafficRoutingHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenWhatTrafficRoutingPage();
        }

        public async Task OpenHowToUseRoutingTrafficPage()
        {
            _eventFacade.Publish(new MeshnetYourDeviceHowToUseTrafficRoutingHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenHowToUseRoutingTrafficPage();
        }

        internal override bool Filter(MeshnetDeviceModel device)
            => ShowOnlyDevicesYouCanRouteTraffic ? FilterSelected(device) : FilterAll(device);

        /// <summary>
        /// Admits local devices only, which is the reverse of the external tabs; devices marked
        /// IsEmpty are excluded.
        /// </summary>
        internal override bool FilterAll(MeshnetDeviceModel device)
            => device is { IsLocal: true, IsEmpty: false };

        /// <summary>
        /// For example, a local device that is online and supports routing but whose
        /// PeerAllowsTrafficRouting is false is hidden while the toggle is on.
        /// </summary>
        private static bool FilterSelected(MeshnetDeviceModel device)
            => device is { IsLocal: true, IsOnline: true, IsTrafficRoutingSupported: true, PeerAllowsTrafficRouting: true };

        /// <summary>
        /// Reacts only to the filter flag; switching it to true publishes ToggledOn, and switching
        /// it to false publishes ToggledOff.
        /// </summary>
        private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowOnlyDevicesYouCanRouteTraffic))
            {
                await _eventFacade.Publish(
                    !ShowOnlyDevicesYouCanRouteTraffic
                        ? (IEvent)new ShowOnlyMyDevicesYouCanRouteToggledOff()
                        : new ShowOnlyMyDevicesYouCanRouteToggledOn());
            }
        }

        /// <summary>
        /// Re-reads the YourDevices translation; an unchanged text raises no notification.
        /// </summary>
        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            Name = TranslationKeys.YourDevices.GetValue();
        }
    }
}
