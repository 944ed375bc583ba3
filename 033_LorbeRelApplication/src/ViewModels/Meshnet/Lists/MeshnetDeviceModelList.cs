/*
 * Keeps an observable list of meshnet device models in step with peer data and with VPN and
 * meshnet events. Peer updates reach Refresh, which merges devices into the list by Identifier
 * under a write lock, builds new models with Create and copies fresh data onto existing ones with
 * Update, then raises CollectionItemsChanged. VPN state events find peers by IP through
 * FirstWithIp and set or clear their ConnectingToPeer and IsRoutingTrafficTrough flags, while
 * routing peer events set IsRouting. A separate Current model stands for the local machine and is
 * rebuilt from the repository's current user by UpdateCurrentDevice.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using static LorbeRel.Application.ViewModels.FileSharing.Extensions.MergeExtensions;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Vpn;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MeshnetDevice = LorbeRel.Core.Models.Meshnet.MeshnetDevice;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    public class MeshnetDeviceModelList
        : ObservableRangeCollection<MeshnetDeviceModel>,
          IEventHandler<VpnConnectionStateChanged>,
          IEventHandler<MeshnetPeersUpdated>,
          IEventHandler<MeshnetRemoveRoutingPeerEvent>,
          IEventHandler<MeshnetAddRoutingPeerEvent>,
          IEventHandler<MeshnetStateEvent>,
          IEventHandler<MeshnetDeviceRenamed>
    {
        private readonly ILogger _log;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        /// <summary>
        /// Held in write mode only while Refresh merges devices into the list; derived types can
        /// reach it because it is protected.
        /// </summary>
        protected readonly ReaderWriterLockSlim SourceItemsLocker;
        /// <summary>
        /// Read once, on the first Create call, and reused for every model built after that. Later
        /// config changes do not reach newly created models.
        /// </summary>
        private readonly Lazy<(bool isLocalNetworkAccessEnabled, bool isMeshnetPeerRenamingEnabled)> _featureConfigFactory;
        private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;

        /// <summary>
        /// Raised after each Refresh merge, once the write lock has been released.
        /// </summary>
        public event EventHandler<EventArgs>? CollectionItemsChanged;

        public MeshnetDeviceModel Current { get; }

        public MeshnetDeviceModelList(
            ISharedFeatureConfig sharedFeatureConfig,
            IMeshnetServiceDevices meshnetServiceDevices,
            IMeshnetDeviceRepository meshnetDeviceRepository,
            ILogger<MeshnetDeviceModelList> logger,
            IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig)
        {
            SourceItemsLocker = new ReaderWriterLockSlim();
            // The GUID is made once per list. UpdateCurrentDevice reuses Current.Identifier, so
            // the local device keeps the same identity each time it is rebuilt.
            Current = new MeshnetDeviceModel(new MeshnetDevice(Guid.NewGuid().ToString())
            {
                IsLocal = true,
            }, isCurrent: true) { IsOnline = true };
            _meshnetServiceDevices = meshnetServiceDevices;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _log = logger;
            _meshnetFeatureConfig = meshnetFeatureConfig;

            // The first read of Value blocks on the async local network access check by calling
            // GetResult, and the caller's thread waits until that check finishes.
            _featureConfigFactory = new Lazy<(bool, bool)>(() =>
            {
                var isLocalNetworkAccessEnabled = sharedFeatureConfig.IsLocalNetworkAccessEnabled().ConfigureAwait(false).GetAwaiter().GetResult();
                var isMeshnetPeerRenamingEnabled = meshnetFeatureConfig.CurrentValue.IsMeshnetPeerRenamingEnabled;
                return (isLocalNetworkAccessEnabled, isMeshnetPeerRenamingEnabled);
            });

            // This must run after the repository field is assigned, because UpdateCurrentDevice
            // reads CurrentMeshnetUser from it.
            UpdateCurrentDevice();
        }

        public Task Handle(MeshnetAddRoutingPeerEvent notification, CancellationToken cancellationToken)
        {
            // The lookup uses the address's string form. If no model has that exact DeviceIp, the
            // handler logs an error and changes nothing.
            var device = FirstWithIp(notification.IPAddress.ToString());
            if (device is null)
            {
                _log.LogError($"MeshnetDeviceModel for IP Address: '{{IPAddress}}' not found. Could not add RoutingPeer.", notification.IPAddress);
                return Task.CompletedTask;
            }

            _log.LogDebug($"MeshnetDeviceModel.IsRouting changing from '{{OldValue}}' to 'false' (IP Address: '{{IPAddress}}')", device.IsRouting, notification.IPAddress);
            device.IsRouting = true;
            return Task.CompletedTask;
        }

        public Task Handle(MeshnetRemoveRoutingPeerEvent notification, CancellationToken cancellationToken)
        {
            var device = FirstWithIp(notification.IPAddress.ToString());
            if (device is null)
            {
                _log.LogError($"MeshnetDeviceModel for IP Address: '{{IPAddress}}' not found. Could not remove RoutingPeer.", notification.IPAddress);
                return Task.CompletedTask;
            }

            _log.LogDebug($"MeshnetDeviceModel.IsRouting changing from '{{OldValue}}' to 'false' (IP Address: '{{IPAddress}}')", device.IsRouting, notification.IPAddress);
            device.IsRouting = false;
            return Task.CompletedTask;
        }

        public async Task Handle(MeshnetPeersUpdated notification, CancellationToken ct)
        {
            _log.LogInformation("Handling MeshnetPeersUpdated from MeshnetDeviceModelList");
            // If the notification holds no peers, Refresh does a full reload rather than a patch.
            await Refresh(notification.Peers);
        }

        /// <summary>
        /// Uses exact string equality on DeviceIp and returns the first match, or null when there
        /// is none.
        /// </summary>
        public MeshnetDeviceModel? FirstWithIp(string ip)
            => this.FirstOrDefault(d => d.DeviceIp.Equals(ip));

        /// <summary>
        /// With at least one device, the list is patched with just those devices (IsPatch true).
        /// With none, as in Refresh(), Current is rebuilt first and the full device list is fetched
        /// from the service, then merged with IsPatch false.
        /// </summary>
        private async Task Refresh(params MeshnetDevice[] devices)
        {
            var isPath = devices.Length > 0;
            if (!isPath)
            {
                UpdateCurrentDevice();
                devices = await _meshnetServiceDevices.Devices();
            }

            // The write lock is taken after the await: ReaderWriterLockSlim is thread-affine, and
            // the await may continue on another thread.
            SourceItemsLocker.EnterWriteLock();
            try
            {
                // Models and devices are matched on Identifier. Unmatched devices go to Create and
                // matched pairs go to Update.
                this.MergeFrom(
                    devices,
                    new MergeSettings<MeshnetDeviceModel, MeshnetDevice, string>(
                        (model) => model.Identifier,
                        (device) => device.Identifier,
                        Create,
                        Update,
                        null)
                    { IsPatch = isPath });
            }
            finally
            {
                SourceItemsLocker.ExitWriteLock();
            }
            CollectionItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns a one-element array because the merge factory yields models as an array.
        /// </summary>
        private MeshnetDeviceModel[] Create(MeshnetDevice device)
        {
            var (isLocalNetworkAccessEnabled, isMeshnetPeerRenamingEnabled) = _featureConfigFactory.Value;
            return new[] { new MeshnetDeviceModel(device, isLocalNetworkAccessEnabled, isMeshnetPeerRenamingEnabled) };
        }

        /// <summary>
        /// Device is assigned before the other values are copied. The display name is computed from
        /// the incoming device, not from the old model.
        /// </summary>
        private void Update(MeshnetDevice device, MeshnetDeviceModel model)
        {
            model.Device = device;
            model.AllowIncomingConnections = device.AllowIncomingConnections;
            model.AllowOutgoingConnections = device.AllowOutgoingConnections;
            model.PeerAllowsTrafficRouting = device.PeerAllowsTrafficRouting;
            model.AllowPeerLocalNetworkAccess = device.AllowPeerLocalNetworkAccess;
            model.PeerAllowsLocalNetworkAccess = device.PeerAllowsLocalNetworkAccess;
            model.AllowPeerTrafficRouting = device.AllowPeerTrafficRouting;
            model.IsOnline = device.IsOnline;
            model.PeerAllowsSendFiles = device.PeerAllowsSendFiles;
            model.AllowPeerSendFiles = device.AllowPeerSendFiles;
            model.AlwaysAcceptFiles = device.AlwaysAcceptFiles;
            model.Nickname = device.Nickname;
            model.DeviceDisplayName = device.GetDeviceDisplayName();
        }

        /// <summary>
        /// Disconnect states clear every peer flag. A state with no exit-node server clears only
        /// the routing-through flags. Connecting marks the target peer as connecting, and Connected
        /// marks it as routing traffic. Any other state with an exit node changes nothing.
        /// </summary>
        public Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
        {
            VpnConnectionState state = notification.State;

            // For example, when Disconnecting arrives while a peer is routing traffic, both its
            // ConnectingToPeer and IsRoutingTrafficTrough flags end up false.
            if (state.State is VpnState.NotConnected or VpnState.Disconnecting)
            {
                ResetPeerConnectionStatus();
                DisconnectFromExit();
                return Task.CompletedTask;
            }

            // This check runs before the switch, so the switch can read ActiveServer without
            // guarding against null.
            if (state.ActiveServer is null || state.ActiveServer.ServerConnectRelatedInfo.IsExitNode == false)
            {
                DisconnectFromExit();
                return Task.CompletedTask;
            }

            switch (notification.State.State)
            {
                case VpnState.Connecting:
                    // Only one peer should show as connecting, so any earlier connecting flags are
                    // cleared before the new target is marked.
                    ResetPeerConnectionStatus();
                    var deviceConnecting = FirstWithIp(state.ActiveServer.ServerConnectRelatedInfo.Ip);
                    if (deviceConnecting is not null)
                    {
                        deviceConnecting.ConnectingToPeer = true;
                    }
                    else
                    {
                        _log.LogError($"MeshnetDeviceModel for IPAddress: '{{IPAddress}}' not found. Could not set 'ConnectingToPeer' as 'true'", state.ActiveServer.ServerConnectRelatedInfo.Ip);
                    }
                    break;

                case VpnState.Connected:
                    // Clears the previous exit peer first, so only the peer that is now connected
                    // keeps the routing-through flag.
                    DisconnectFromExit();
                    var deviceRoutingThrough = FirstWithIp(state.ActiveServer.ServerConnectRelatedInfo.Ip);
                    if (deviceRoutingThrough is not null)
                    {
                        ResetPeerConnectionStatus();
                        deviceRoutingThrough.ConnectingToPeer = false;
                        deviceRoutingThrough.IsRoutingTrafficTrough = true;
                    }
                    else
                    {
                        _log.LogError($"MeshnetDeviceModel for IPAddress: '{{IPAddress}}' not found. Could not set 'IsRoutingTrafficTrough' to 'true'.", state.ActiveServer.ServerConnectRelatedInfo.Ip);
                    }
                    break;
            }

            return Task.CompletedTask;
        }

        private void DisconnectFromExit()
        {
            // Only peers that are currently routing have their flags changed. A peer that is only
            // connecting keeps ConnectingToPeer here.
            this.Where(x => x.IsRoutingTrafficTrough).AsParallel().ForAll(d =>
            {
                d.IsRoutingTrafficTrough = false;
                d.ConnectingToPeer = false;
            });
        }

        private void ResetPeerConnectionStatus()
        {
            // Clears the connecting flag on every peer that has it, whatever its routing state.
            this.Where(d => d.ConnectingToPeer).AsParallel().ForAll(d => d.ConnectingToPeer = false);
        }

        public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
        {
            // Only Running and Restarted trigger work; other meshnet states are ignored.
            switch (notification.State)
            {
                case global::LorbeRel.Core.Models.Meshnet.MeshnetState.Restarted:
                case global::LorbeRel.Core.Models.Meshnet.MeshnetState.Running:
                    // Reads the current config value directly, unlike the one-time snapshot used
                    // by Create, so the local device follows config changes.
                    Current.IsPeerRenamingEnabled = _meshnetFeatureConfig.CurrentValue.IsMeshnetPeerRenamingEnabled;
                    UpdateCurrentDevice();
                    break;
            }

            return Task.CompletedTask;
        }

        public Task Handle(MeshnetDeviceRenamed notification, CancellationToken cancellationToken)
        {
            // Only a rename whose default name matches the local device's MagicDns causes a
            // rebuild, because renames of other peers arrive through peer updates instead.
            if (string.Equals(notification.DefaultName, Current.MagicDns))
            {
                UpdateCurrentDevice();
            }

            return Task.CompletedTask;
        }

        private void UpdateCurrentDevice()
        {
            var currentSettings = _meshnetDeviceRepository.CurrentMeshnetUser;
            // A new device object is built from the repository each time. It is always a local,
            // online Workstation that keeps Current's existing Identifier.
            var currentDevice = new MeshnetDevice(
                Current.Identifier,
                currentSettings.MagicDns,
                currentSettings.Nickname,
                currentSettings.IpAddress,
                global::LorbeRel.Core.Meshnet.DeviceType.Workstation)
            {
                IsLocal = true,
                IsOnline = true
            };
            Current.Device = currentDevice;
            Current.Nickname = currentDevice.Nickname;
            Current.DeviceDisplayName = currentDevice.GetDeviceDisplayName();
            Current.Refresh();
        }
    }
}
