/*
 * Backs the tab that lists meshnet devices which are not local to this machine. The device list
 * and shared services go straight to DeviceListViewModel, and this class only narrows which
 * devices it keeps, through the FilterAll and Filter overrides. Its one user action publishes an
 * interaction event and then opens a documentation page. Name holds the tab title, and changing it
 * raises a notification only when the text really differs.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    public sealed class MeshnetExternalDevicesListViewModel : DeviceListViewModel
    {
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly IEventFacade _eventFacade;

        public override string AutomationId => "MeshnetExternalDevicesTab";

        /// <summary>
        /// The initial title is resolved from the translation key once, when the object is built.
        /// </summary>
        private string _name = TranslationKeys.MeshnetExternalDevices.GetValue();

        public override string Name
        {
            get => _name;
            set
            {
                // The comparison is ordinal, so a value that differs only in letter case still
                // counts as a change. An equal value returns early and raises no notification.
                if (string.Equals(_name, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetExternalDevicesListViewModel(MeshnetDeviceModelList devices,
                                                IEventFacade eventFacade,
                                                ITranslationProvider translationProvider,
                                                IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
                                                IMeshnetDeviceHandler meshnetDeviceHandler)
            : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
        {
            _eventFacade = eventFacade;
            _documentationUrlsHandler = documentationUrlsHandler;
        }

        public async Task OpenLinkingExternalDevicePage()
        {
            // The publish is not awaited, so the page opens without waiting for the event to be
            // delivered.
            _eventFacade.Publish(new MeshnetExternalDeviceListLinkingExternalDevicesHyperlinkClicked()).SafeIgnore();

            await _documentationUrlsHandler.OpenLinkingExternalDevicePage();
        }

        internal override bool FilterAll(MeshnetDeviceModel device)
        {
            // The property pattern rejects null and needs both flags false. For example, a device
            // with IsEmpty false and IsLocal true fails here and matches the personal devices list
            // instead.
            return device is { IsEmpty: false, IsLocal: false };
        }


        internal override bool Filter(MeshnetDeviceModel device)
        {
            // Filter uses the same rule as FilterAll, so both paths accept the same devices.
            return FilterAll(device);
        }
    }
}
