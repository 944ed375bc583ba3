/*
 * Backs the traffic-routing and local-network-access toggles for one meshnet device. The two
 * commands are built in OnInitializeAsync, and each is disabled while the other is running. Local
 * network access also needs the shared feature flag, which is read on activation, and traffic
 * routing to be allowed for the device. Each toggle logs a user-journey event, calls the meshnet
 * device service and then publishes a switched event carrying Device.IsLocal and the new value.
 * Turning traffic routing off also revokes local network access when that is on.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;

namespace LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions
{
    using CommunityToolkit.Mvvm.Input;
    using LorbeRel.Core.Interfaces.FeatureConfig;
    using LorbeRel.Core.Interfaces.Meshnet.Service;
    using LorbeRel.Application.Commands;
    using System.Threading;
    using System.Threading.Tasks;
    using ViewModels.Meshnet.Extensions;
    using ViewModels.Meshnet.Utilities;
    using IMeshnetServiceDevices = LorbeRel.Core.Interfaces.Meshnet.Service.IMeshnetServiceDevices;
    using ISharedFeatureConfig = LorbeRel.Core.Interfaces.FeatureConfig.ISharedFeatureConfig;

    public class MeshnetDeviceTrafficRoutingPermissionsViewModel : MeshnetDevicePermissionsViewModelBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly ISharedFeatureConfig _sharedFeatureConfig;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly ICommandFactory _commandFactory;
        private readonly ILogger<MeshnetDeviceTrafficRoutingPermissionsViewModel> _logger;

        /// <summary>
        /// Filled from the shared feature config on each activation and false until then, so the
        /// LAN command stays disabled before the first activation.
        /// </summary>
        private bool _isLocalNetworkAccessEnabled;

        private IAsyncRelayCommand _toggleTrafficRoutingPermissionCommand;

        private IAsyncRelayCommand _toggleLocalNetworkAccessPermissionCommand;

        public bool IsLocalNetworkAccessEnabled
        {
            get => _isLocalNetworkAccessEnabled;
            set
            {
                if (_isLocalNetworkAccessEnabled == value)
                {
                    return;
                }

                _isLocalNetworkAccessEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        public IAsyncRelayCommand ToggleTrafficRoutingPermissionCommand
        {
            get => _toggleTrafficRoutingPermissionCommand;
            private set
            {
                if (Equals(_toggleTrafficRoutingPermissionCommand, value))
                {
                    return;
                }

                _toggleTrafficRoutingPermissionCommand = value;
                NotifyOfPropertyChange();
            }
        }

        public IAsyncRelayCommand ToggleLocalNetworkAccessPermissionCommand
        {
            get => _toggleLocalNetworkAccessPermissionCommand;
            private set
            {
                if (Equals(_toggleLocalNetworkAccessPermissionCommand, value))
                {
                    return;
                }

                _toggleLocalNetworkAccessPermissionCommand = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetDeviceTrafficRoutingPermissionsViewModel(
            IEventFacade eventFacade,
            IMeshnetServiceDevices meshnetServiceDevices,
            ISharedFeatureConfig sharedFeatureConfig,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            ICommandFactory commandFactory,
            ILogger<MeshnetDeviceTrafficRoutingPermissionsViewModel> logger)
        {
            _eventFacade = eventFacade;
            _meshnetServiceDevices = meshnetServiceDevices;
            _sharedFeatureConfig = sharedFeatureConfig;
            _documentationUrlsHandler = documentationUrlsHandler;
            _commandFactory = commandFactory;
            _logger = logger;
        }

        /// <summary>
        /// The traffic-routing command must be created first. Its condition uses ?. because the LAN
        /// command is still null at that point, and null != true passes.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            ToggleTrafficRoutingPermissionCommand = _commandFactory.Create(
                    nameof(ToggleTrafficRoutingPermissionCommand),
                    ToggleTrafficRoutingPermission,
                    () => ToggleLocalNetworkAccessPermissionCommand?.IsRunning != true)
                .Observe(this, x => x.ToggleLocalNetworkAccessPermissionCommand.IsRunning);

            // This lambda reads ToggleTrafficRoutingPermissionCommand.IsRunning without a null
            // check. It relies on that command already being assigned above.
            ToggleLocalNetworkAccessPermissionCommand = _commandFactory.Create(
                    nameof(ToggleLocalNetworkAccessPermissionCommand),
                    ToggleLocalNetworkAccessPermission,
                    () => IsLocalNetworkAccessEnabled
                          && Device.AllowPeerTrafficRouting
                          && !ToggleTrafficRoutingPermissionCommand.IsRunning)
                .Observe(this, x => x.IsLocalNetworkAccessEnabled)
                .Observe(this, x => x.Device.AllowPeerTrafficRouting)
                .Observe(this, x => x.ToggleTrafficRoutingPermissionCommand.IsRunning);

            return Task.CompletedTask;
        }

        /// <summary>
        /// The feature flag is awaited after the base activation, so it is refreshed on every
        /// activation.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            IsLocalNetworkAccessEnabled = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
        }

        /// <summary>
        /// The target value is the inverse of Device.AllowPeerTrafficRouting, and Device is not
        /// updated here.
        /// </summary>
        private async Task ToggleTrafficRoutingPermission(CancellationToken ct)
        {
            bool allowTrafficRouting = !Device.AllowPeerTrafficRouting;

            _logger.LogUserJourneyEvent(
                allowTrafficRouting ? "AllowPeerTrafficRoutingToggledOn" : "AllowPeerTrafficRoutingToggledOff");

            // Example: routing true and LAN access true give allowTrafficRouting false, so both
            // permissions are revoked at the same time. If LAN access is already false, only
            // routing is set.
            if (!allowTrafficRouting && Device.AllowPeerLocalNetworkAccess)
            {
                await Task.WhenAll(_meshnetServiceDevices.PermissionTrafficRouting(Device.Device, false), _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, false));
            }
            else
            {
                await _meshnetServiceDevices.PermissionTrafficRouting(Device.Device, allowTrafficRouting);
            }

            // The event reports only the routing change, even when LAN access was revoked along
            // with it.
            await _eventFacade.PublishAsync(new MeshnetTrafficRoutingSwitched(Device.IsLocal, allowTrafficRouting), ct);
        }

        /// <summary>
        /// Only the LAN permission changes. Its command stays disabled unless the feature flag is
        /// on and traffic routing is allowed.
        /// </summary>
        private async Task ToggleLocalNetworkAccessPermission(CancellationToken ct)
        {
            bool allowNetworkAccess = !Device.AllowPeerLocalNetworkAccess;
            _logger.LogUserJourneyEvent(
                allowNetworkAccess ? "AllowPeerLanAccessToggledOn" : "AllowPeerLanAccessToggledOff");
            await _meshnetServiceDevices.PermissionLocalNetworkAccess(Device.Device, allowNetworkAccess);

            await _eventFacade.PublishAsync(new MeshnetLocalNetworkAccessSwitched(Device.IsLocal, allowNetworkAccess), ct);
        }

        /// <summary>
        /// Logs first, then publishes link analytics without a cancellation token, then opens the
        /// documentation page.
        /// </summary>
        public async Task OpenTrafficRoutingPermissionPage()
        {
            _logger.LogUserJourneyEvent("MeshnetDeviceTrafficRoutingLearnMoreHyperlinkClicked");
            await _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    LorbeRel.Core.Enums.UIAnalyticItemType.Link,
                    "learn_more",
                    "meshnet_permissions_screen",
                    "traffic_routing"));

            await _documentationUrlsHandler.OpenMeshnetTrafficRoutingPermissionPage();
        }
    }
}
