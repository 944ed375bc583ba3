/*
 * Presents the non-local meshnet devices as a traffic-routing tab and lets the user start or stop
 * routing through one of them. Filter picks between every non-local, non-empty device and only
 * those that are online, support routing and have a peer that allows it, depending on
 * ShowOnlyDevicesYouCanRouteTraffic. The toggle event is published from this object's own
 * PropertyChanged handler, so any change to the flag produces it, whatever code makes the change.
 * StartRouting first records the click, then asks the validator, and only then marks the chosen
 * device as connecting and hands its public key to MeshnetTrafficRoutingConnector. StopRouting
 * passes the device IP to the same connector. The tab title is re-read from translations whenever
 * the language changes.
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
    public sealed class MeshnetExternalTrafficRoutingListViewModel : DeviceListViewModel
    {
        private string _name = TranslationKeys.OtherDevices.GetValue();
        private bool _showOnlyDevicesYouCanRouteTraffic;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        /// <summary>
        /// Performs the routing itself; start is keyed by public key and stop by device IP.
        /// </summary>
        private readonly MeshnetTrafficRoutingConnector _router;
        /// <summary>
        /// Decides whether routing may start; StartRouting exits early when it refuses.
        /// </summary>
        private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;

        public override string AutomationId => "MeshnetExternalTrafficRoutingTab";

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

        public MeshnetExternalTrafficRoutingListViewModel(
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
            // Self-subscription, so a change to ShowOnlyDevicesYouCanRouteTraffic from a binding
            // or from code publishes the toggle event through OnPropertyChanged.
            PropertyChanged += OnPropertyChanged;
            translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public async Task StartRouting(MeshnetDeviceModel device)
        {
            // Awaited before validation, so the click is recorded even when the validator then
            // refuses to start routing.
            await _eventFacade.Publish(new ExternalDeviceStartRoutingClicked());
            if (!await _meshnetTrafficRoutingValidator.CanStartTrafficRouting())
            {
                return;
            }

            // Keeps at most one device flagged as connecting: any flag left from an earlier
            // attempt is cleared before the chosen device is set. If the chosen device is already
            // flagged, it is cleared here and set again on the next line.
            Devices
                .Where(d => d.ConnectingToPeer)
                .AsParallel()
                .ForAll(d => d.ConnectingToPeer = false);
            device.ConnectingToPeer = true;
            // Routing is requested by public key only after the connecting flag is set, so the
            // view can show progress while the call runs.
            await _router.StartRouting(device.PublicKey);
        }

        /// <summary>
        /// No validation and no ConnectingToPeer change; the click event is published and then the
        /// device IP goes to the connector.
        /// </summary>
        public async Task StopRouting(MeshnetDeviceModel device)
        {
            await _eventFacade.Publish(new ExternalDeviceStopRoutingClicked());
            await _router.StopRouting(device.DeviceIp);
        }

        public async Task OpenWhatTrafficRoutingPage()
        {
            // Not awaited, so opening the page does not wait for the event to be published.
            _eventFacade.Publish(new MeshnetExternalDeviceWhatTrafficRoutingHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenWhatTrafficRoutingPage();
        }

        public async Task OpenHowToUseRoutingTrafficPage()
        {
            _eventFacade.Publish(new MeshnetExternalDeviceHowToUseTrafficRoutingHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenHowToUseRoutingTrafficPage();
        }

        internal override bool FilterAll(MeshnetDeviceModel device)
            => device is { IsLocal: false, IsEmpty: false };

        /// <summary>
        /// With the toggle on, an online non-local device whose peer allows routing but which lacks
        /// IsTrafficRoutingSupported is hidden; with the toggle off, it is shown.
        /// </summary>
        internal override bool Filter(MeshnetDeviceModel device)
            => ShowOnlyDevicesYouCanRouteTraffic ? FilterSelected(device) : FilterAll(device);

        /// <summary>
        /// All four conditions must hold; IsEmpty is not checked here.
        /// </summary>
        private static bool FilterSelected(MeshnetDeviceModel device)
            => device is { IsLocal: false, IsOnline: true, IsTrafficRoutingSupported: true, PeerAllowsTrafficRouting: true };

        /// <summary>
        /// Only changes to the filter flag publish an event; the setter raises nothing on an
        /// unchanged value, so an unchanged value publishes nothing.
        /// </summary>
        private async void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShowOnlyDevicesYouCanRouteTraffic))
            {
                await _eventFacade.Publish(
                    !ShowOnlyDevicesYouCanRouteTraffic
                        ? (IEvent)new ShowOnlyExternalDevicesYouCanRouteToggledOff()
                        : new ShowOnlyExternalDevicesYouCanRouteToggledOn());
            }
        }

        /// <summary>
        /// Reassigns the translated title; the Name setter skips notification when the text is
        /// unchanged.
        /// </summary>
        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            Name = TranslationKeys.OtherDevices.GetValue();
        }
    }
}
