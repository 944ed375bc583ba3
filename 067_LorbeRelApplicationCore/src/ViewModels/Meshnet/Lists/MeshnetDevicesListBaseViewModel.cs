/*
 * Keeps a list of Meshnet device models in step with the Meshnet service and the VPN connection
 * state, for either local or external devices depending on a constructor flag. The constructor
 * subscribes to service events. A peer update, or activation, rebuilds the models from the
 * service's device list, filtered by that flag, and publishes them for the list to take in. The
 * routing-peer and device-status events each patch a single item found by IP.
 * UiConnectionStateChanged messages drive each item's ConnectingToPeer and IsRoutingTrafficTrough
 * flags. User actions map a model back to a MeshnetDevice, call the device service or the VPN
 * connection, and hand any returned status to the error informer.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Meshnet;
using LorbeRel.Application.Core.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Lists
{
    /// <summary>
    /// Besides the service events, it handles delete requests and UI connection state messages that
    /// arrive through the event facade.
    /// </summary>
    public class MeshnetDevicesListBaseViewModel : MeshnetListViewModelBase, IHandle<MeshnetDeleteDeviceMessage>, IHandle<UiConnectionStateChanged>
    {
        /// <summary>
        /// True for the local list, false for the external one. GetDevices keeps only devices whose
        /// IsLocal equals it, and DeleteDevice ignores devices that don't match. Two instances that
        /// receive the same messages therefore each act only on their own devices.
        /// </summary>
        private readonly bool _isLocalDeviceList;
        private string _listItemsCountCategoryText;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IEventFacade _eventFacade;
        private readonly IMapper _mapper;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IMeshnetErrorInformer _meshnetErrorInformer;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IExitNodesServers _servers;
        private readonly ISharedFeatureConfig _sharedFeatureConfig;

        public MeshnetDevicesListBaseViewModel(
            bool isLocalDeviceList,
            IMeshnetService meshnetService,
            IMeshnetServiceDevices meshnetServiceDevices,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IMapper mapper,
            IMessageBoxesHandler messageBoxesHandler,
            IMeshnetErrorInformer meshnetErrorInformer,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IExitNodesServers servers,
            ISharedFeatureConfig sharedFeatureConfig)
            : base(
                meshnetServiceDevices,
                eventFacade,
                appSettingsManager,
                mapper,
                meshnetErrorInformer,
                vpnConnection,
                uiVpnConnection,
                messageBoxesHandler,
                sharedFeatureConfig)
        {
            _appSettingsManager = appSettingsManager;
            _uiVpnConnection = uiVpnConnection;
            _servers = servers;
            _eventFacade = eventFacade;
            _sharedFeatureConfig = sharedFeatureConfig;

            _isLocalDeviceList = isLocalDeviceList;
            _meshnetServiceDevices = meshnetServiceDevices;
            _eventFacade = eventFacade;
            _mapper = mapper;
            _messageBoxesHandler = messageBoxesHandler;
            _meshnetErrorInformer = meshnetErrorInformer;

            meshnetService.ServiceEvents.MeshPeersUpdated += OnMeshPeersUpdated;
            // Watching the collection keeps IsListEmpty current whenever items are added, removed
            // or the collection is reset.
            ListItemModels.CollectionChanged += ListItemModelsOnCollectionChanged;
            meshnetService.ServiceEvents.RoutingPeerAdded += RoutingPeerAdded;
            meshnetService.ServiceEvents.RoutingPeerRemoved += RoutingPeerRemoved;
            meshnetService.ServiceEvents.DeviceStatusChanged += DeviceStatusChanged;
        }

        /// <summary>
        /// The service identifies a removed routing peer only by IP. It is turned into a string to
        /// match an item's DeviceIp, and an IP that isn't in this list is ignored.
        /// </summary>
        private void RoutingPeerRemoved(object sender, IPAddress clientIPAddress)
        {
            var device = GetDeviceByIpFromList(clientIPAddress.ToString());
            if (device is not null)
                device.IsRouting = false;
        }

        private void RoutingPeerAdded(object sender, MeshnetDevice device)
        {
            var listItemModel = GetDeviceByIpFromList(device.DeviceIp);
            if (listItemModel is not null)
                listItemModel.IsRouting = true;
        }

        private void DeviceStatusChanged(object sender, MeshnetDevice device)
        {
            var listItemModel = GetDeviceByIpFromList(device.DeviceIp);
            if (listItemModel is not null)
                listItemModel.IsOnline = device.IsOnline;
        }

        /// <summary>
        /// Uses an exact string match on DeviceIp and returns the first match, or null when there
        /// is none, so every caller checks for null.
        /// </summary>
        private MeshnetDeviceModel GetDeviceByIpFromList(string ip) => ListItemModels.FirstOrDefault(listItemModel => listItemModel.DeviceIp.Equals(ip));

        public string ListItemsCountCategoryText
        {
            get => _listItemsCountCategoryText;
            set => Set(ref _listItemsCountCategoryText, value);
        }

        public bool DebugViewVisibility => false;

        /// <summary>
        /// The device is passed on without checks; DeleteDevice decides whether this list owns it.
        /// </summary>
        public async Task HandleAsync(MeshnetDeleteDeviceMessage message, CancellationToken cancellationToken)
        {
            await DeleteDevice(message.MeshnetDevice);
        }

        /// <summary>
        /// The list item is mapped back to the core MeshnetDevice type before publishing, so the
        /// details view receives the service-level model.
        /// </summary>
        public async Task SetupDeviceDetails(MeshnetDeviceModel meshnetDevice)
        {
            await _eventFacade.PublishOnUIThreadAsync(
                new ShowMeshnetDeviceDetailsMessage(_mapper.Map<IMeshnetDeviceModel, LorbeRel.Core.Models.Meshnet.MeshnetDevice>(meshnetDevice)));
        }

        public async Task StartRouting(MeshnetDeviceModel meshnetDevice)
        {
            // Clears pending connecting flags first, so that even when no matching server is found
            // below, no item is left marked as connecting.
            ResetPeerConnectionStatus();
            var servers = await _servers.Servers();
            // The exit-node server is matched by public key, not IP. If no server has this
            // device's key, the method returns without connecting.
            var server = servers.ToArray().FirstOrDefault(x => x.ServerConnectRelatedInfo.PublicKey == meshnetDevice.PublicKey);
            if (server is null)
                return;

            // A direct connection to that server, with a query pairing the user's current VPN
            // protocol setting with the Meshnet exit group.
            var connectParameters = new UiConnectParameters
            {
                Query = new VpnServerQuery(_appSettingsManager.Get().VpnProtocol, ServerGroup.MESHNET_EXIT),
                DirectServerToConnect = server,
                ConnectionType = ConnectionType.Direct,
                AnalyticsData = new AnalyticsData
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.MESHNET_APP
                }
            };

            // The item is marked as connecting before the connect call so the UI shows progress.
            // The connection-state handler later clears or confirms this flag.
            meshnetDevice.ConnectingToPeer = true;
            await _uiVpnConnection.Connect(connectParameters);
        }

        public async Task StopRouting(MeshnetDeviceModel meshnetDevice)
        {
            // Disconnects only when the current connection's server IP equals this device's IP. A
            // null state, a null server description or another server leaves the connection
            // untouched.
            var uiVpnConnectionState = await _uiVpnConnection.State();
            if (uiVpnConnectionState is not null
                && uiVpnConnectionState.ServerDescription is not null
                && uiVpnConnectionState.ServerDescription.ServerConnectRelatedInfo.Ip == meshnetDevice.DeviceIp)
            {
                await _uiVpnConnection.Disconnect();
            }
        }

        /// <summary>
        /// Works as a toggle: a device that currently allows incoming connections is blocked,
        /// otherwise it is allowed. The service takes a collection, so a one-element array is
        /// passed. Only the returned status is used here, by the error informer.
        /// </summary>
        public async Task ExecuteConnectionAction(MeshnetDeviceModel meshnetDeviceModel)
        {
            var meshnetDevice = _mapper.Map<IMeshnetDeviceModel, MeshnetDevice>(meshnetDeviceModel);
            MeshnetReturnStatus connectionStatus;
            if (meshnetDeviceModel.AllowIncomingConnections)
            {
                connectionStatus = await _meshnetServiceDevices.BlockIncomingConnection(new[] { meshnetDevice });
            }
            else
            {
                connectionStatus = await _meshnetServiceDevices.AllowIncomingConnection(new[] { meshnetDevice });
            }

            _meshnetErrorInformer.ValidateIfSuccess(connectionStatus, MeshnetErrorType.ChangeIncomingConnectionSetting);
        }

        /// <summary>
        /// Uses the same toggle pattern for peer traffic routing, passing the single device rather
        /// than an array.
        /// </summary>
        public async Task ExecuteTrafficRoutingAction(MeshnetDeviceModel meshnetDeviceModel)
        {
            var meshnetDevice = _mapper.Map<IMeshnetDeviceModel, MeshnetDevice>(meshnetDeviceModel);
            MeshnetReturnStatus peerTrafficRoutingStatus;
            if (meshnetDeviceModel.AllowPeerTrafficRouting)
            {
                peerTrafficRoutingStatus = await _meshnetServiceDevices.BlockTrafficRouting(meshnetDevice);
            }
            else
            {
                peerTrafficRoutingStatus = await _meshnetServiceDevices.AllowTrafficRouting(meshnetDevice);
            }

            _meshnetErrorInformer.ValidateIfSuccess(peerTrafficRoutingStatus, MeshnetErrorType.ChangeIncomingConnectionSetting);
        }

        /// <summary>
        /// Uses the same toggle pattern for the peer's access to the local network.
        /// </summary>
        public async Task ExecuteLocalNetworkAccessAction(MeshnetDeviceModel meshnetDeviceModel)
        {
            var meshnetDevice = _mapper.Map<IMeshnetDeviceModel, MeshnetDevice>(meshnetDeviceModel);
            MeshnetReturnStatus localNetworkAccessStatus;
            if (meshnetDeviceModel.AllowPeerLocalNetworkAccess)
            {
                localNetworkAccessStatus = await _meshnetServiceDevices.BlockLocalNetworkAccess(meshnetDevice);
            }
            else
            {
                localNetworkAccessStatus = await _meshnetServiceDevices.AllowLocalNetworkAccess(meshnetDevice);
            }

            _meshnetErrorInformer.ValidateIfSuccess(localNetworkAccessStatus, MeshnetErrorType.ChangeIncomingConnectionSetting);
        }

        /// <summary>
        /// Disconnected or Failed clears both flags on every affected item. In any other state, a
        /// missing or non-exit-node server clears only the routing-through flags and leaves
        /// connecting flags. For an exit node, Connecting moves the connecting flag to the matching
        /// item. Connected clears routing-through flags; when the peer is in this list, it also
        /// clears connecting flags and marks that peer as routing through. Other states change
        /// nothing for exit nodes.
        /// </summary>
        public Task HandleAsync(UiConnectionStateChanged notification, CancellationToken cancellationToken)
        {
            var state = notification.State;
            switch (state.State)
            {
                case VpnState.Disconnected:
                case VpnState.Failed:
                    ResetPeerConnectionStatus();
                    DisconnectFromExit();
                    break;
                default:
                {
                    if (state.ServerDescription == null || !state.ServerDescription.ServerConnectRelatedInfo.IsExitNode)
                    {
                        DisconnectFromExit();
                        break;
                    }

                    switch (notification.State.State)
                    {
                        case VpnState.Connecting:
                            ResetPeerConnectionStatus();
                            // The exit node is tied to a list item by its server IP. A peer on the
                            // other list gives null and is left alone.
                            var connectingToPeer = GetDeviceByIpFromList(state.ServerDescription.ServerConnectRelatedInfo.Ip);
                            if (connectingToPeer is not null)
                            {
                                connectingToPeer.ConnectingToPeer = true;
                            }
                            break;
                        case VpnState.Connected:
                            DisconnectFromExit();
                            var connectedToPeer = GetDeviceByIpFromList(state.ServerDescription.ServerConnectRelatedInfo.Ip);
                            if (connectedToPeer is not null)
                            {
                                ResetPeerConnectionStatus();
                                connectedToPeer.ConnectingToPeer = false;
                                connectedToPeer.IsRoutingTrafficTrough = true;
                            }
                            break;
                    }

                    break;
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only items currently routing through are touched, and their connecting flag is cleared
        /// as well.
        /// </summary>
        private void DisconnectFromExit()
        {
            foreach (var device in ListItemModels.Where(x => x.IsRoutingTrafficTrough))
            {
                device.IsRoutingTrafficTrough = false;
                device.ConnectingToPeer = false;
            }
        }

        /// <summary>
        /// Clears the connecting flag on every item, so that after a new one is set at most one
        /// item shows a pending connection.
        /// </summary>
        private void ResetPeerConnectionStatus()
        {
            foreach (var device in ListItemModels.Where(x => x.ConnectingToPeer))
            {
                device.ConnectingToPeer = false;
            }
        }

        /// <summary>
        /// Passes the wording for this device, with Delete as the confirming button and Back as the
        /// other.
        /// </summary>
        private async Task<bool> AskUserToConfirmDeleteLocalDevice()
        {
            return await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.DeleteDeviceWarningTitle.GetValue(),
                TranslationKeys.DeleteDeviceContentForThisDevice.GetValue(),
                TranslationKeys.Delete.GetValue(),
                TranslationKeys.Back.GetValue());
        }

        private async Task<bool> AskUserToConfirmDeleteExternalDevice()
        {
            return await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.DeleteExternalDeviceWarningTitle.GetValue(),
                TranslationKeys.DeleteDeviceContentForExternalDevice.GetValue(),
                TranslationKeys.Delete.GetValue(),
                TranslationKeys.Back.GetValue());
        }

        /// <summary>
        /// Fills the list after base activation, so items appear even before the first
        /// peers-updated event.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await SetMeshnetDeviceModels();
        }

        /// <summary>
        /// Any peer update rebuilds the whole list instead of patching individual items.
        /// </summary>
        private async void OnMeshPeersUpdated(object sender, EventArgs e)
        {
            await SetMeshnetDeviceModels();
        }

        private async Task SetMeshnetDeviceModels()
        {
            ResetMeshnetDevicesInViewModelList(await GetDevices());
        }

        private void ResetMeshnetDevicesInViewModelList(MeshnetDeviceModel[] updatedDevices)
        {
            // The new models and the current collection are handed over in a message rather than
            // assigned here, and the publish is not awaited.
            _eventFacade.PublishOnUIThreadAsync(new MeshnetNewItemListMessage(updatedDevices, ListItemModels));

            // The count comes from the new array, not the collection, so the translated Devices
            // label followed by 3 appears as soon as three devices are fetched.
            ListItemsCountCategoryText =
                $"{TranslationKeys.Devices.GetValue()} {updatedDevices.Length}";
        }

        private async Task<MeshnetDeviceModel[]> GetDevices()
        {
            // The local-network feature flag is read once per rebuild and passed to every model.
            bool isLocalNetworkSupported = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled();
            return (await _meshnetServiceDevices.Devices())
                   .Where(device => device.IsLocal == _isLocalDeviceList)
                   .ToArray()
                   .Select(d => new MeshnetDeviceModel(d, _eventFacade, isLocalNetworkSupported)).ToArray();
        }

        private void ListItemModelsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsListEmpty = !ListItemModels.Any();
        }

        /// <summary>
        /// Both lists receive the same delete message, and this IsLocal check makes only the
        /// matching list act, so the service is asked to delete the device once. The removal event
        /// is published before the service call, carrying whether the device was local, and is sent
        /// even if the delete then fails.
        /// </summary>
        private async Task DeleteDevice(MeshnetDevice meshnetDevice)
        {
            if (_isLocalDeviceList != meshnetDevice.IsLocal)
            {
                return;
            }

            await _eventFacade.Publish(new MeshnetRemovedFromNetwork(meshnetDevice.IsLocal));
            _meshnetErrorInformer.ValidateIfSuccess(await _meshnetServiceDevices.DeleteDevice(meshnetDevice), MeshnetErrorType.DeleteDevice);
        }
    }
}
