/*
 * Backs the remote-access toggle for one meshnet device. It flips the device's incoming-connection
 * permission through the meshnet device service and then publishes a
 * MeshnetIncomingConnectionSwitched event with the new value. Another action logs the click,
 * publishes analytics and opens the remote-access documentation page. Unlike the other permission
 * screens, the command is created in the constructor and has no can-execute condition.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;

namespace LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions
{
    using CommunityToolkit.Mvvm.Input;
    using LorbeRel.Core.Interfaces.Meshnet.Service;
    using LorbeRel.Application.Commands;
    using System.Threading;
    using System.Threading.Tasks;
    using ViewModels.Meshnet.Utilities;
    using IMeshnetServiceDevices = LorbeRel.Core.Interfaces.Meshnet.Service.IMeshnetServiceDevices;

    public class MeshnetDeviceRemoteAccessPermissionsViewModel : MeshnetDevicePermissionsViewModelBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly ILogger<MeshnetDeviceRemoteAccessPermissionsViewModel> _logger;

        /// <summary>
        /// Created once in the constructor with no can-execute condition, so no other property is
        /// needed for it to be enabled.
        /// </summary>
        public IAsyncRelayCommand ToggleIncomingConnectionPermissionCommand { get; }

        public MeshnetDeviceRemoteAccessPermissionsViewModel(
            IEventFacade eventFacade,
            IMeshnetServiceDevices meshnetServiceDevices,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            ICommandFactory commandFactory,
            ILogger<MeshnetDeviceRemoteAccessPermissionsViewModel> logger)
        {
            _eventFacade = eventFacade;
            _meshnetServiceDevices = meshnetServiceDevices;
            _documentationUrlsHandler = documentationUrlsHandler;
            _logger = logger;

            ToggleIncomingConnectionPermissionCommand = commandFactory.Create(
                nameof(ToggleIncomingConnectionPermissionCommand),
                ToggleIncomingConnectionPermission);
        }

        /// <summary>
        /// The target value is the inverse of Device.AllowIncomingConnections, and Device is not
        /// updated here.
        /// </summary>
        private async Task ToggleIncomingConnectionPermission(CancellationToken ct)
        {
            bool allowIncomingConnections = !Device.AllowIncomingConnections;

            _logger.LogUserJourneyEvent(
                allowIncomingConnections ? "AllowIncomingConnectionsToggledOn" : "AllowIncomingConnectionsToggledOff");

            // The switched event is published only after this call completes. If the call throws,
            // no event is sent.
            await _meshnetServiceDevices.PermissionIncomingConnection(Device.Device, allowIncomingConnections);
            await _eventFacade.PublishAsync(new MeshnetIncomingConnectionSwitched(Device.IsLocal, allowIncomingConnections), ct);
        }

        /// <summary>
        /// Logs first, then publishes link analytics without a cancellation token, then opens the
        /// documentation page.
        /// </summary>
        public async Task OpenRemoteAccessPermissionPage()
        {
            _logger.LogUserJourneyEvent("MeshnetDeviceRemoteAccessLearnMoreHyperlinkClicked");
            await _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    LorbeRel.Core.Enums.UIAnalyticItemType.Link,
                    "learn_more",
                    "meshnet_permissions_screen",
                    "remote_access"));

            await _documentationUrlsHandler.OpenMeshnetRemoteAccessPermissionPage();
        }
    }
}
