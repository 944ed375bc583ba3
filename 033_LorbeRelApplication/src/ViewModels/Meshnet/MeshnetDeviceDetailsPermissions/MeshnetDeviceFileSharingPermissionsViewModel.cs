/*
 * Backs the file-sharing permission toggles for one meshnet device and sends the user's choices to
 * the meshnet device service. The two toggle commands are built in OnInitializeAsync, and each
 * command's can-execute condition reads the other's IsRunning, so only one of them can run at a
 * time. The always-accept toggle also needs receiving files to be allowed. IsAvailable is read
 * from the availability checker on activation and then follows FileSharingEnabledChanged
 * notifications. Each toggle publishes an analytics event and logs a user-journey event before it
 * calls the service.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions
{
    using CommunityToolkit.Mvvm.Input;
    using LorbeRel.Core.Interfaces.Meshnet;
    using LorbeRel.Core.Interfaces.Meshnet.Service;
    using LorbeRel.Application.Commands;
    using System.Threading;
    using System.Threading.Tasks;
    using ViewModels.FileSharing.Events;
    using ViewModels.Meshnet.Extensions;
    using ViewModels.Meshnet.Utilities;
    using IMeshnetAvailabilityChecker = LorbeRel.Core.Interfaces.Meshnet.IMeshnetAvailabilityChecker;
    using IMeshnetServiceDevices = LorbeRel.Core.Interfaces.Meshnet.Service.IMeshnetServiceDevices;

    public class MeshnetDeviceFileSharingPermissionsViewModel : MeshnetDevicePermissionsViewModelBase, IEventHandler<LorbeRel.Core.Messages.Meshnet.FileSharingEnabledChanged>
    {
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
        private readonly ICommandFactory _commandFactory;
        private readonly ILogger<MeshnetDeviceFileSharingPermissionsViewModel> _logger;

        private IAsyncRelayCommand _toggleFileSharingPermissionCommand;

        private IAsyncRelayCommand _toggleAlwaysAcceptFilesPermissionCommand;

        public IAsyncRelayCommand ToggleFileSharingPermissionCommand
        {
            get => _toggleFileSharingPermissionCommand;
            private set
            {
                if (Equals(_toggleFileSharingPermissionCommand, value))
                {
                    return;
                }

                _toggleFileSharingPermissionCommand = value;
                NotifyOfPropertyChange();
            }
        }

        public IAsyncRelayCommand ToggleAlwaysAcceptFilesPermissionCommand
        {
            get => _toggleAlwaysAcceptFilesPermissionCommand;
            private set
            {
                if (Equals(_toggleAlwaysAcceptFilesPermissionCommand, value))
                {
                    return;
                }

                _toggleAlwaysAcceptFilesPermissionCommand = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetDeviceFileSharingPermissionsViewModel(
            IMeshnetServiceDevices meshnetServiceDevices,
            IEventFacade eventFacade,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
            ICommandFactory commandFactory,
            ILogger<MeshnetDeviceFileSharingPermissionsViewModel> logger)
        {
            _meshnetServiceDevices = meshnetServiceDevices;
            _eventFacade = eventFacade;
            _documentationUrlsHandler = documentationUrlsHandler;
            _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
            _commandFactory = commandFactory;
            _logger = logger;
        }

        /// <summary>
        /// The commands are created here rather than in the constructor, and the file-sharing
        /// command is created first. Its condition therefore uses ?. on the always-accept command,
        /// which is still null at that point: null != true gives true, so the condition passes.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Each Observe names a property that the can-execute lambda reads.
            ToggleFileSharingPermissionCommand = _commandFactory.Create(
                    nameof(ToggleFileSharingPermissionCommand),
                    ChangeFileSharingPermission,
                    () => ToggleAlwaysAcceptFilesPermissionCommand?.IsRunning != true)
                .Observe(this, x => x.ToggleAlwaysAcceptFilesPermissionCommand.IsRunning);

            // Example: with AllowPeerSendFiles false, this command is disabled whatever the other
            // command is doing.
            ToggleAlwaysAcceptFilesPermissionCommand = _commandFactory.Create(
                    nameof(ToggleAlwaysAcceptFilesPermissionCommand),
                    ChangeAlwaysAcceptFilesPermission,
                    () => Device.AllowPeerSendFiles && ToggleFileSharingPermissionCommand?.IsRunning != true)
                .Observe(this, x => x.Device.AllowPeerSendFiles)
                .Observe(this, x => x.ToggleFileSharingPermissionCommand.IsRunning);


            return Task.CompletedTask;
        }

        /// <summary>
        /// Availability is checked again on every activation, after the base activation finishes.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            IsAvailable = _meshnetAvailabilityChecker.IsFileSharingAvailable();
        }

        /// <summary>
        /// This overrides whatever the checker reported at activation, until the next activation
        /// checks again.
        /// </summary>
        public Task Handle(LorbeRel.Core.Messages.Meshnet.FileSharingEnabledChanged notification, CancellationToken ct)
        {
            IsAvailable = notification.IsEnabled;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The target value is the inverse of the current model value. Device itself is not changed
        /// here, so the toggle takes its state from whatever model is assigned to Device next.
        /// </summary>
        private async Task ChangeFileSharingPermission(CancellationToken ct)
        {
            bool allowSendFiles = !Device.AllowPeerSendFiles;

            await _eventFacade.PublishAsync(
                new LorbeRel.Core.Models.Notifications.AnalyticsEvent(
                    LorbeRel.Core.Enums.UIAnalyticItemType.Value,
                    "receive_files",
                    "meshnet_permissions_screen",
                    allowSendFiles ? "on" : "off"),
                ct);

            _logger.LogUserJourneyEvent(
                allowSendFiles ? "AllowReceiveFilesToggledOn" : "AllowReceiveFilesToggledOff");

            // Receiving is being turned off while auto-accept is on. Example: AllowPeerSendFiles
            // true and AlwaysAcceptFiles true give allowSendFiles false, so both permissions are
            // revoked at the same time through Task.WhenAll.
            if (!allowSendFiles && Device.AlwaysAcceptFiles)
            {
                await Task.WhenAll(
                    _meshnetServiceDevices.PermissionReceivingFiles(Device.Device, false),
                    _meshnetServiceDevices.PermissionAlwaysAcceptFiles(Device.Device, false));
            }
            else
            {
                await _meshnetServiceDevices.PermissionReceivingFiles(Device.Device, allowSendFiles);
            }

            // Turning receiving off also cancels this device's incoming transfers, matched by its
            // IP. This step runs only after the permission calls complete.
            if (!allowSendFiles)
            {
                await _eventFacade.PublishAsync(new CancelAllTransfersEvent(BrareVan.DalroFen.Entities.Sessions.InOut.Incoming, Device.Device.DeviceIp), ct);
            }
        }

        /// <summary>
        /// Only the auto-accept permission changes here; receiving files stays as it is.
        /// </summary>
        private async Task ChangeAlwaysAcceptFilesPermission(CancellationToken ct)
        {
            bool alwaysAcceptFiles = !Device.AlwaysAcceptFiles;

            await _eventFacade.PublishAsync(
                new LorbeRel.Core.Models.Notifications.AnalyticsEvent(
                    LorbeRel.Core.Enums.UIAnalyticItemType.Value,
                    "auto_accept_files",
                    "meshnet_permissions_screen",
                    alwaysAcceptFiles ? "on" : "off"),
                ct);

            _logger.LogUserJourneyEvent(
            alwaysAcceptFiles ? "AlwaysAcceptFilesToggledOn" : "AlwaysAcceptFilesToggledOff");

            await _meshnetServiceDevices.PermissionAlwaysAcceptFiles(Device.Device, alwaysAcceptFiles);
        }

        /// <summary>
        /// Logs first, then publishes link analytics without a cancellation token, then opens the
        /// documentation page.
        /// </summary>
        public async Task OpenFileSharingPermissionPage()
        {
            _logger.LogUserJourneyEvent("MeshnetDeviceFileSharingLearnMoreHyperlinkClicked");
            await _eventFacade.PublishAsync(
                new LorbeRel.Core.Models.Notifications.AnalyticsEvent(
                    LorbeRel.Core.Enums.UIAnalyticItemType.Link,
                    "learn_more",
                    "meshnet_permissions_screen",
                    "file_sharing"));

            await _documentationUrlsHandler.OpenMeshnetFileSharingPermissionPage();
        }
    }
}
