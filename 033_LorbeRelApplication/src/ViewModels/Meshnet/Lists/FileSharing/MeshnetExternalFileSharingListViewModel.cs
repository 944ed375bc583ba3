/*
 * Presents the meshnet devices that are not local as a file-sharing tab that carries a badge, and
 * switches between two device predicates. Filter checks ShowOnlyDevicesYouCanSendFile to choose
 * one: FilterAll admits every non-local device not marked IsEmpty, and FilterSelected admits only
 * non-local devices whose peer accepts files and that have an IP. ToggleDeviceFilter flips that
 * flag and publishes a matching interaction event. The two hyperlink actions publish an event and
 * then open a documentation page through the URL handler. The tab title is resolved from a
 * translation key when the object is created and again on every language change.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing
{
    public sealed class MeshnetExternalFileSharingListViewModel : DeviceListViewModel, ITabItemWithBadge
    {
        /// <summary>
        /// Resolved once when the object is created; HandleLanguageChanged re-resolves it so the
        /// title follows the current UI language.
        /// </summary>
        private string _name = TranslationKeys.OtherDevices.GetValue();
        private string _toolTipText = string.Empty;
        /// <summary>
        /// The badge starts hidden, and no member of this class changes either badge field
        /// afterwards.
        /// </summary>
        private State _badgeState = State.Hidden;
        private bool _badgeIsHidden = true;
        private bool _showOnlyDevicesYouCanSendFile;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;

        public override string AutomationId => "MeshnetExternalFileSharingTab";

        /// <summary>
        /// The setter compares ordinally and returns early on an equal value, so re-applying the
        /// same translation raises no PropertyChanged.
        /// </summary>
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

        public string ToolTipText
        {
            get => _toolTipText;
            set
            {
                if (string.Equals(_toolTipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _toolTipText = value;
                NotifyOfPropertyChange();
            }
        }

        public State BadgeState
        {
            get => _badgeState;
            set
            {
                if (_badgeState == value)
                {
                    return;
                }

                _badgeState = value;
                NotifyOfPropertyChange();
            }
        }

        public bool BadgeIsHidden
        {
            get => _badgeIsHidden;
            set
            {
                if (_badgeIsHidden == value)
                {
                    return;
                }

                _badgeIsHidden = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Chooses the predicate that Filter applies; the setter notifies only on a real change.
        /// </summary>
        public bool ShowOnlyDevicesYouCanSendFile
        {
            get => _showOnlyDevicesYouCanSendFile;
            set
            {
                if (_showOnlyDevicesYouCanSendFile == value)
                {
                    return;
                }

                _showOnlyDevicesYouCanSendFile = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetExternalFileSharingListViewModel(
            MeshnetDeviceModelList devices,
            IEventFacade eventFacade,
            ITranslationProvider translationProvider,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            IMeshnetDeviceHandler meshnetDeviceHandler)
            : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
        {
            _eventFacade = eventFacade;
            _documentationUrlsHandler = documentationUrlsHandler;
            // Registers the handler that keeps Name in step with the selected language.
            translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// The flag is flipped before publishing, so the event describes the new state: going from
        /// false to true publishes ToggledOn, and from true to false publishes ToggledOff.
        /// </summary>
        public async void ToggleDeviceFilter()
        {
            ShowOnlyDevicesYouCanSendFile = !ShowOnlyDevicesYouCanSendFile;
            await _eventFacade.Publish(
                !ShowOnlyDevicesYouCanSendFile
                    ? (IEvent)new ShowOnlyExternalDevicesYouCanSendFileToggledOff()
                    : new ShowOnlyExternalDevicesYouCanSendFileToggledOn());
        }

        public async Task HowToShareFile()
        {
            // The publish task is not awaited, so the documentation page opens without waiting for
            // the analytics event.
            _eventFacade.Publish(new MeshnetExternalDeviceShareFileHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenHowToShareFilePage();
        }

        public async Task OpenBenefitsOfSharingFilesPage()
        {
            _eventFacade.Publish(new MeshnetExternalDeviceBenefitsOfFileSharingHyperlinkClicked()).SafeIgnore();
            await _documentationUrlsHandler.OpenBenefitsOfSharingFilesPage();
        }

        /// <summary>
        /// For example, a non-local device with PeerAllowsSendFiles false passes while the toggle
        /// is off but fails once it is on.
        /// </summary>
        internal override bool Filter(MeshnetDeviceModel device)
            => ShowOnlyDevicesYouCanSendFile ? FilterSelected(device) : FilterAll(device);

        internal override bool FilterAll(MeshnetDeviceModel device)
            => device is { IsLocal: false, IsEmpty: false };

        /// <summary>
        /// Unlike FilterAll this does not test IsEmpty; it requires a DeviceIp that is neither null
        /// nor empty instead, so a peer that allows files but has no IP yet is hidden.
        /// </summary>
        private static bool FilterSelected(MeshnetDeviceModel device)
            => device is { IsLocal: false, PeerAllowsSendFiles: true } &&
                !device.DeviceIp.IsNullOrEmpty();

        /// <summary>
        /// Runs on each language change and reassigns the translated title, which notifies the view
        /// only when the text differs.
        /// </summary>
        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            Name = TranslationKeys.OtherDevices.GetValue();
        }
    }
}
