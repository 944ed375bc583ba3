/*
 * Presents the user's Meshnet devices as a grouped, sorted observable collection and passes
 * per-device actions to a device handler. The constructor wraps the incoming device list in a
 * MeshnetDeviceCollection and builds Data with a group selector taken from a shared
 * DeviceGroupHelper. When the language changes, that helper is reset and Data is refreshed.
 * Renaming also publishes an analytics event, and the linking-page action logs a user-journey
 * event before opening documentation.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.ViewModels.FileSharing.Helpers;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using System.ComponentModel;
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Enums;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public class MeshnetDevicesViewModel : Screen
    {
        private readonly IMeshnetDeviceHandler _meshnetDeviceHandler;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        /// <summary>
        /// One instance is shared by the group selector in Data and by HandleLanguageChanged, which
        /// resets it.
        /// </summary>
        private readonly DeviceGroupHelper _deviceGroupHelper = new();
        private readonly ILogger<MeshnetDevicesViewModel> _logger;

        public MeshnetDevicesViewModel(
            MeshnetDeviceModelList devices,
            ITranslationProvider translationProvider,
            IMeshnetDeviceHandler meshnetDeviceHandler,
            IEventFacade eventFacade,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            ILogger<MeshnetDevicesViewModel> logger)
        {
            _meshnetDeviceHandler = meshnetDeviceHandler;
            _eventFacade = eventFacade;
            _documentationUrlsHandler = documentationUrlsHandler;
            _logger = logger;

            translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

            // Groups come from DeviceGroupHelper and are ordered by Key. Within a group each item
            // sorts by a string built from three parts. A bool prints as "False" or "True", and
            // "False" sorts first, so negating IsCurrent and IsOnline puts the current device
            // first, then online devices, then orders by name. For example, the current offline
            // device "Laptop" gives "FalseTrueLaptop", which sorts ahead of another online device
            // "Phone" with "TrueFalsePhone".
            Data = new GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel>(
                new GroupedCollectionOptions<DeviceGroup, MeshnetDeviceModel>
                {
                    Group = new GroupOptions<DeviceGroup, MeshnetDeviceModel>
                    {
                        Selector = _deviceGroupHelper.ToDeviceGroup,
                        Sort = new SortDescription<DeviceGroup>
                        {
                            Selector = x => x.Key
                        }
                    },
                    Item = new ItemOptions<MeshnetDeviceModel>
                    {
                        Sort = new SortDescription<MeshnetDeviceModel>
                        {
                            Properties = new() { nameof(MeshnetDeviceModel.IsOnline), nameof(MeshnetDeviceModel.DeviceDisplayName) },
                            Selector = x => $"{!x.IsCurrent}{!x.IsOnline}{x.DeviceDisplayName}" // lift current device first
                        }
                    }
                },
                new MeshnetDeviceCollection(devices));
        }

        private GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> _data;
        public GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> Data
        {
            get => _data;
            set
            {
                // No PropertyChanged is raised when the same value is assigned again.
                if (Equals(_data, value))
                {
                    return;
                }

                _data = value;
                NotifyOfPropertyChange(() => Data);
            }
        }

        public async Task ShowDeviceDetails(MeshnetDeviceModel device)
            => await _meshnetDeviceHandler.ShowDeviceDetails(device);

        public async Task UnlinkDevice(MeshnetDeviceModel device)
            => await _meshnetDeviceHandler.UnlinkDevice(device, false);

        public async Task RenameDevice(MeshnetDeviceModel device)
        {
            // The analytics publish is not awaited, so the rename form opens without waiting on
            // it. The returned task is passed to SafeIgnore with the logger.
            PublishAnalyticsEvent();
            await _meshnetDeviceHandler.ShowMeshnetDeviceRenameForm(device);

            void PublishAnalyticsEvent() =>
                _eventFacade
                    .PublishAsync(new AnalyticsEvent(UIAnalyticItemType.BUTTON, "rename_device", "meshnet_screen"))
                    .SafeIgnore(_logger);
        }

        public async Task OpenMeshnetDeviceLinkingPage()
        {
            _logger.LogUserJourneyEvent("MeshnetMyDeviceLearnMoreHyperlinkClicked");
            await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
        }

        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            // The helper is reset before Data.Refresh runs, so the refresh works against the
            // helper's cleared state under the new language.
            _deviceGroupHelper.Reset();
            Data.Refresh();
        }
    }
}
