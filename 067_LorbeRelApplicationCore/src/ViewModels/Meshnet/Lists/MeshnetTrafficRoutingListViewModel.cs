/*
 * Keeps a list of Meshnet devices that route traffic in step with bus events: an add event looks
 * the device up by IP and appends it, a remove event deletes the entry with that IP, Meshnet
 * turning off empties the list, and a peers update refreshes entries already present. Entries are
 * matched by DeviceIp when added or removed but by Identifier when refreshed. ListItemModels is
 * inherited, and every change to it recomputes IsListEmpty through the handler attached in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using MeshnetDeviceModel = LorbeRel.Application.ViewModels.Meshnet.Models.MeshnetDeviceModel;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Lists
{
    public class MeshnetTrafficRoutingListViewModel : MeshnetListViewModelBase,
        IEventHandler<MeshnetAddRoutingPeerEvent>, IEventHandler<MeshnetRemoveRoutingPeerEvent>,
        IEventHandler<MeshnetStateEvent>, IEventHandler<MeshnetPeersUpdated>
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;

        public MeshnetTrafficRoutingListViewModel(IMeshnetService meshnetService,
            IMeshnetServiceDevices meshnetServiceDevices,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IMapper mapper,
            IMeshnetErrorInformer meshnetErrorInformer,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IMessageBoxesHandler messageBoxesHandler,
            ISharedFeatureConfig sharedFeatureConfig)
            : base(meshnetServiceDevices, eventFacade, appSettingsManager, mapper, meshnetErrorInformer, vpnConnection, uiVpnConnection, messageBoxesHandler, sharedFeatureConfig)
        {
            _meshnetServiceDevices = meshnetServiceDevices;

            // With this subscription IsListEmpty follows each add, remove, replace and clear made
            // by the handlers below.
            ListItemModels.CollectionChanged += ListItemModelsOnCollectionChanged;
        }

        /// <summary>
        /// The bus event carries only the peer's IP, so the device is looked up among the
        /// service's devices; an IP no device has adds nothing.
        /// </summary>
        public async Task Handle(MeshnetAddRoutingPeerEvent message, CancellationToken cancellationToken)
        {
            // IPs are compared as strings, so the address's ToString form must equal DeviceIp
            // exactly.
            var device = (await _meshnetServiceDevices.Devices()).FirstOrDefault(d => d.DeviceIp == message.IPAddress.ToString());
            if (device != null)
                AddClient(this, device);
        }

        public Task Handle(MeshnetRemoveRoutingPeerEvent message, CancellationToken cancellationToken)
        {
            RemoveClient(this, message.IPAddress);
            return Task.CompletedTask;
        }

        public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
        {
            // Only the Off state clears the list; any other state leaves the entries as they are.
            if (message.State == MeshnetState.Off)
                ClearTrafficRoutingList(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task Handle(MeshnetPeersUpdated message, CancellationToken cancellationToken) => UpdateTrafficRoutingListDeviceModels();

        private async Task UpdateTrafficRoutingListDeviceModels()
        {
            // Every device the service reports is wrapped in a new model, including devices not on
            // this list; those are only used for the comparison below.
            var updatedDevices = (await _meshnetServiceDevices.Devices())
                .Select(d => new MeshnetDeviceModel(d, ShowLocalNetworkAccess, false))
                .ToArray();

            UpdateDevicesIfNeeded(updatedDevices);
        }

        private void UpdateDevicesIfNeeded(MeshnetDeviceModel[] updatedDevices)
        {
            var currentDevices = ListItemModels.ToArray();
            if (currentDevices.Length != 0)
            {
                // Iterates a snapshot because Replace changes ListItemModels. Only existing
                // entries are replaced: devices missing from the list are not added, and entries
                // the service no longer reports are kept. Example: list A1, B with service A2, B,
                // C gives A2, B.
                foreach (var currentDevice in currentDevices)
                {
                    var updatedDevice =
                        updatedDevices?.FirstOrDefault(deviceModel =>
                            currentDevice.Identifier == deviceModel.Identifier && !deviceModel.Equals(currentDevice));

                    if (updatedDevice != null)
                        ListItemModels.Replace(currentDevice, updatedDevice);
                }
            }
        }

        private void AddClient(object sender, MeshnetDevice device)
        {
            // Adds only when no entry has this IP, so a repeated add event for the same peer is
            // ignored.
            if (ListItemModels.All(listItemModel => listItemModel.DeviceIp != device.DeviceIp))
                ListItemModels.Add(new MeshnetDeviceModel(device, ShowLocalNetworkAccess, false));

            // Runs even when nothing was added, clearing any duplicates already in the list.
            RemoveDuplicatedIps();
        }

        private void RemoveDuplicatedIps()
        {
            HashSet<string> ipSet = new HashSet<string>(ListItemModels.Count);

            // Walks a snapshot so removals do not disturb the loop; the first entry for each IP is
            // kept and later ones go, so IPs X, Y, X leave X, Y.
            foreach (MeshnetDeviceModel meshnetDeviceModel in ListItemModels.ToArray())
            {
                if (ipSet.Contains(meshnetDeviceModel.DeviceIp))
                    ListItemModels.Remove(meshnetDeviceModel);
                else
                    ipSet.Add(meshnetDeviceModel.DeviceIp);
            }
        }

        private void RemoveClient(object sender, IPAddress clientIPAddress)
        {
            var clientIpStr = clientIPAddress.ToString();

            // Only the first entry with this IP is removed; an IP not in the list is logged as an
            // error, not thrown.
            var blockedPeer = ListItemModels.FirstOrDefault(listItemModel => listItemModel.DeviceIp == clientIpStr);
            if (blockedPeer != null)
                ListItemModels.Remove(blockedPeer);
            else
                _log.Error($"Failed to find remove peer from routing list: {clientIpStr}.");
        }

        private void ClearTrafficRoutingList(object sender, EventArgs eventArgs)
        {
            try
            {
                ListItemModels.Clear();
            }
            catch (Exception e)
            {
                // A failure while clearing is logged and swallowed, so the state handler still
                // completes.
                _log.Error("Failed to clear traffic routing list", e);
            }
        }

        private void ListItemModelsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsListEmpty = !ListItemModels.Any();
        }
    }
}
