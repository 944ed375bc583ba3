/*
 * Backs the more-options popup for one Meshnet device. Each action first closes the popup through
 * the base class, maps the device model to the core MeshnetDevice with AutoMapper, and calls the
 * device service to flip one permission or delete the device. It then hands the returned status to
 * the error informer. Button captions are chosen from the model's flags, so each caption offers
 * the opposite of the present state. Deletion adds a confirmation chosen by whether the VPN routes
 * through this device and whether it is local, and may disconnect the VPN before removing the
 * device.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Popups
{
    public class MeshnetDevicesListItemActionPopupViewModel : MeshnetPopupBase
    {
        private readonly IMeshnetDeviceModel _meshnetDeviceModel;
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IMapper _mapper;
        private readonly IMeshnetErrorInformer _meshnetErrorInformer;
        private readonly IVpnConnection _vpnConnection;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IEventFacade _eventFacade;
        private string _connectionActionButtonText;
        private string _trafficRoutingButtonText;

        public MeshnetDevicesListItemActionPopupViewModel(
            object target,
            IEventFacade eventFacade,
            IMeshnetDeviceModel meshnetDeviceModel,
            IMeshnetServiceDevices meshnetServiceDevices,
            IMapper mapper,
            IMeshnetErrorInformer meshnetErrorInformer,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IMessageBoxesHandler messageBoxesHandler)
            : base(eventFacade)
        {
            PopupPlacementTarget = target;
            _meshnetDeviceModel = meshnetDeviceModel;
            _meshnetServiceDevices = meshnetServiceDevices;
            _mapper = mapper;
            _meshnetErrorInformer = meshnetErrorInformer;
            _vpnConnection = vpnConnection;
            _uiVpnConnection = uiVpnConnection;
            _messageBoxesHandler = messageBoxesHandler;
            _eventFacade = eventFacade;

            // Marks the popup active so the first OnClosed call publishes the close message;
            // without it OnClosed would do nothing.
            SetIsActive(true);
            // Nothing in this class recomputes the captions after construction, so they reflect
            // the flags as they were when the popup opened.
            SetConnectionActionButtonText();
            SetTrafficRoutingButtonText();
        }

        public string ConnectionActionButtonText
        {
            get => _connectionActionButtonText;
            set => Set(ref _connectionActionButtonText, value);
        }

        public string TrafficRoutingButtonText
        {
            get => _trafficRoutingButtonText;
            set => Set(ref _trafficRoutingButtonText, value);
        }

        public async Task ExecuteConnectionAction()
        {
            // Closing happens before the await, so the popup is already gone while the service
            // call runs; the other actions follow the same order.
            OnClosed();

            MeshnetReturnStatus result;
            // Toggle: if incoming connections are currently allowed they get blocked, otherwise
            // allowed; the service takes a list, here holding just this device.
            if (_meshnetDeviceModel.AllowIncomingConnections)
            {
                result = await _meshnetServiceDevices.BlockIncomingConnection(new List<LorbeRel.Core.Models.Meshnet.MeshnetDevice>()
                {
                    _mapper.Map<LorbeRel.Core.Models.Meshnet.MeshnetDevice>(_meshnetDeviceModel)
                });
            }
            else
            {
                result = await _meshnetServiceDevices.AllowIncomingConnection(new List<LorbeRel.Core.Models.Meshnet.MeshnetDevice>()
                {
                    _mapper.Map<LorbeRel.Core.Models.Meshnet.MeshnetDevice>(_meshnetDeviceModel)
                });
            }

            _meshnetErrorInformer.ValidateIfSuccess(result);
        }

        public async Task ExecuteTrafficRoutingAction()
        {
            OnClosed();

            MeshnetReturnStatus result;
            var meshnetDevice = _mapper.Map<LorbeRel.Core.Models.Meshnet.MeshnetDevice>(_meshnetDeviceModel);
            // Same toggle pattern as the connection action, but this service call takes the single
            // mapped device rather than a list.
            if (_meshnetDeviceModel.AllowPeerTrafficRouting)
            {
                result = await _meshnetServiceDevices.BlockTrafficRouting(meshnetDevice);
            }
            else
            {
                result = await _meshnetServiceDevices.AllowTrafficRouting(meshnetDevice);
            }

            _meshnetErrorInformer.ValidateIfSuccess(result);
        }

        public async Task ExecuteLocalNetworkAccessAction()
        {
            OnClosed();

            MeshnetReturnStatus result;
            var meshnetDevice = _mapper.Map<LorbeRel.Core.Models.Meshnet.MeshnetDevice>(_meshnetDeviceModel);
            if (_meshnetDeviceModel.AllowPeerLocalNetworkAccess)
            {
                result = await _meshnetServiceDevices.BlockLocalNetworkAccess(meshnetDevice);
            }
            else
            {
                result = await _meshnetServiceDevices.AllowLocalNetworkAccess(meshnetDevice);
            }

            _meshnetErrorInformer.ValidateIfSuccess(result);
        }

        public async Task DeleteDevice()
        {
            OnClosed();
            // The removal event is published before any confirmation, so it goes out even on paths
            // that return without deleting.
            await _eventFacade.Publish(new MeshnetRemovedFromNetwork(_meshnetDeviceModel.IsLocal));

            // deleteConfirmed works as an abort flag: after a dialog it holds the negated dialog
            // result, so a false result returns without deleting and a true one moves on. Each
            // later check requires the earlier conditions to be false, so with an unchanged VPN
            // state exactly one of the three dialogs is shown.
            bool deleteConfirmed = IsRoutingTrafficThroughIt();
            if (deleteConfirmed)
            {
                deleteConfirmed = !await _messageBoxesHandler.ShowYesNoDialog(TranslationKeys.DialogDeleteDeviceWarningWhenRouteTrafficThroughIt.GetValue(_meshnetDeviceModel.MagicDns),
                    TranslationKeys.DialogDeleteDeviceWarningWhenRouteTrafficThroughItLink.GetValue(),
                    TranslationKeys.ActionCancel.GetValue(),
                    TranslationKeys.ActionRemove.GetValue());
            }

            if (deleteConfirmed)
            {
                return;
            }

            // Routing state is read again after the await, so a VPN change during the first dialog
            // could bring up a second one. Example: a local device with no VPN routed through it
            // gets only this dialog.
            deleteConfirmed = !IsRoutingTrafficThroughIt() && _meshnetDeviceModel.IsLocal;
            if (deleteConfirmed)
            {
                deleteConfirmed = !await _messageBoxesHandler.ShowYesNoDialog(TranslationKeys.DialogRemoveThisDeviceTitle.GetValue(),
                    TranslationKeys.DialogRemoveThisDeviceText.GetValue(),
                    TranslationKeys.ActionCancel.GetValue(),
                    TranslationKeys.DialogRemoveThisDeviceConfirmButton.GetValue());
            }

            if (deleteConfirmed)
            {
                return;
            }

            // Example: the VPN is connected to some other server, so this remote device is not
            // carrying the traffic and gets the router-removal wording.
            deleteConfirmed = !IsRoutingTrafficThroughIt() && !_meshnetDeviceModel.IsLocal;
            if (deleteConfirmed)
            {
                deleteConfirmed = !await _messageBoxesHandler.ShowYesNoDialog(TranslationKeys.DialogRemoveRouterTitle.GetValue(),
                    TranslationKeys.DialogRemoveThisDeviceText.GetValue(),
                    TranslationKeys.ActionCancel.GetValue(),
                    TranslationKeys.DialogRemoveRouterConfirmButton.GetValue());
            }

            if (deleteConfirmed)
            {
                return;
            }

            // This check reads the UI connection's active state rather than _vpnConnection's, and
            // disconnects only while the device IP still equals the connected server's IP,
            // dropping that tunnel before the device is removed.
            if (_uiVpnConnection.IsActive() && _meshnetDeviceModel.DeviceIp == _vpnConnection.Status.Description.ServerConnectRelatedInfo.Ip)
            {
                await _uiVpnConnection.Disconnect();
            }

            var deletionResult = await _meshnetServiceDevices.DeleteDevice(_mapper.Map<LorbeRel.Core.Models.Meshnet.MeshnetDevice>(_meshnetDeviceModel));
            // Unlike the toggle actions, this check passes an error type and a true flag to the
            // informer.
            _meshnetErrorInformer.ValidateIfSuccess(deletionResult, MeshnetErrorType.MeshnetDevicesListItemActionPopupViewModel, true);
        }

        private void SetConnectionActionButtonText()
        {
            // Example: with AllowIncomingConnections true the caption offers to disable file
            // sharing and remote desktop.
            ConnectionActionButtonText = _meshnetDeviceModel.AllowIncomingConnections
                ? TranslationKeys.MeshnetDisableFileSharingAndRemoteDesktop.GetValue()
                : TranslationKeys.MeshnetEnableFileSharingAndRemoteDesktop.GetValue();
        }

        private void SetTrafficRoutingButtonText()
        {
            TrafficRoutingButtonText = _meshnetDeviceModel.AllowPeerTrafficRouting
                ? TranslationKeys.MeshnetDisableTrafficRouting.GetValue()
                : TranslationKeys.MeshnetEnableTrafficRouting.GetValue();
        }

        private bool IsRoutingTrafficThroughIt()
        {
            // True only when the VPN connection is active and its server IP equals this device's
            // IP, which is the case where traffic is being routed through this peer.
            return _vpnConnection.IsActive() && _meshnetDeviceModel.DeviceIp == _vpnConnection.Status.Description.ServerConnectRelatedInfo.Ip;
        }
    }
}
