/*
 * Carries out the user's actions on a Meshnet device: unlinking it after a confirmation dialog,
 * opening its details page and opening a rename dialog. Each action first logs a user-journey or
 * analytics event, then publishes a message through the event facade or shows a dialog. For an
 * unlink, the answer from ShowYesNoDialog decides whether DeleteDevice runs. DeleteDevice
 * announces the removal, calls the Meshnet service and turns its result into a bool through the
 * error informer. The rename path builds a new form view model per call from the dependencies this
 * class holds.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Application.ViewModels.Meshnet.Messages;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public class MeshnetDeviceHandler : IMeshnetDeviceHandler
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetErrorInformer _meshnetErrorInformer;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IDialogService _dialogService;
        private readonly IDeviceNicknameValidator _deviceNicknameValidator;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly IMeshnetServiceRefresher _meshnetRefresher;
        private readonly ILogger<MeshnetDeviceHandler> _logger;
        /// <summary>
        /// Kept so each rename form gets its own typed logger, created at the moment the form is
        /// shown.
        /// </summary>
        private readonly ILoggerFactory _loggerFactory;

        public MeshnetDeviceHandler(
            IMeshnetServiceDevices meshnetServiceDevices,
            IMessageBoxesHandler messageBoxesHandler,
            IMeshnetErrorInformer meshnetErrorInformer,
            IEventFacade eventFacade,
            IDialogService dialogService,
            IDeviceNicknameValidator deviceNicknameValidator,
            IMeshnetDeviceRepository meshnetDeviceRepository,
            IMeshnetServiceRefresher meshnetRefresher,
            ILogger<MeshnetDeviceHandler> logger,
            ILoggerFactory loggerFactory)
        {
            _meshnetServiceDevices = meshnetServiceDevices;
            _messageBoxesHandler = messageBoxesHandler;
            _meshnetErrorInformer = meshnetErrorInformer;
            _eventFacade = eventFacade;
            _dialogService = dialogService;
            _deviceNicknameValidator = deviceNicknameValidator;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _meshnetRefresher = meshnetRefresher;
            _logger = logger;
            _loggerFactory = loggerFactory;
        }

        public async Task UnlinkDevice(MeshnetDeviceModel device, bool redirectToMainWindow)
        {
            _logger.LogUserJourneyEvent("UnlinkDeviceClicked");

            // A local device gets the "remove current device" title and message. Any other device
            // gets the generic removal texts. Both dialogs use the same Remove and Cancel button
            // labels.
            bool unlinkDeviceConfirmed = device.IsLocal ?
                await _messageBoxesHandler.ShowYesNoDialog(
                    TranslationKeys.RemoveCurrentDevicePopupTitle.GetEnumValue(),
                    TranslationKeys.RemoveCurrentDevicePopupMsg.GetEnumValue(),
                    TranslationKeys.RemoveButtonLabel.GetEnumValue(),
                    TranslationKeys.CommonCancel.GetEnumValue()) :
                await _messageBoxesHandler.ShowYesNoDialog(
                    TranslationKeys.RemoveDevicePopupTitle.GetEnumValue(),
                    TranslationKeys.RemoveDevicePopupMsg.GetEnumValue(),
                    TranslationKeys.RemoveButtonLabel.GetEnumValue(),
                    TranslationKeys.CommonCancel.GetEnumValue());

            // Records which button was chosen, so the journey log shows the outcome as well as the
            // click.
            _logger.LogUserJourneyEvent(
                unlinkDeviceConfirmed ? "UnlinkDeviceConfirmClicked" : "UnlinkDeviceCancelClicked");

            // The && chain short-circuits. DeleteDevice runs only after a confirmation, and the
            // redirect needs both a successful delete and redirectToMainWindow. For example,
            // confirmed with a failed delete gives no redirect, and confirmed with
            // redirectToMainWindow false deletes but stays put.
            if (unlinkDeviceConfirmed && await DeleteDevice(device) && redirectToMainWindow)
            {
                _eventFacade.PublishAndForget(new ShowMeshnetMainWindow());
            }
        }

        public async Task ShowDeviceDetails(MeshnetDeviceModel device)
        {
            _logger.LogUserJourneyEvent("DeviceDetailsClicked");
            // Awaited, unlike the fire-and-forget publish used for the main-window redirect.
            await _eventFacade.PublishAsync(new ShowMeshnetDeviceDetails(device));
        }

        private async Task<bool> DeleteDevice(MeshnetDeviceModel device)
        {
            // The removal message, carrying whether the device is local, is published before the
            // service call. It therefore goes out even if the deletion then fails.
            await _eventFacade.PublishAsync(new MeshnetRemovedFromNetwork(device.IsLocal));
            // The informer checks the service result under the Connection error type, and its
            // verdict becomes this method's return value.
            return _meshnetErrorInformer.ValidateIfSuccess(
                await _meshnetServiceDevices.DeleteDevice(device.Device),
                MeshnetErrorType.Connection);
        }

        public async Task ShowMeshnetDeviceRenameForm(MeshnetDeviceModel device)
        {
            // Not awaited. The publish task is passed to SafeIgnore with the logger, so the dialog
            // opens without waiting for analytics.
            _eventFacade.PublishAsync(new AnalyticsEvent(
                        UIAnalyticItemType.Dialog,
                        "rename_prompt",
                        "meshnet_screen")).SafeIgnore(_logger);

            // The form gets the device plus the validator, repository and refresher it needs, and
            // this call completes only when the dialog does.
            await _dialogService.ShowCustomConfirmationDialog(
                new MeshnetRenameDeviceFormViewModel(
                    device, 
                    _eventFacade,
                    _deviceNicknameValidator,
                    _meshnetDeviceRepository,
                    _meshnetRefresher,
                    _loggerFactory.CreateLogger<MeshnetRenameDeviceFormViewModel>()));
        }
    }
}
