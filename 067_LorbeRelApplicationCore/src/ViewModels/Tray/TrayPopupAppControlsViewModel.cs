/*
 * Handles the Open and Shut down actions of the tray popup. Opening publishes a shell show and
 * then a tray close. With no active VPN, shutting down starts disabling meshnet and quits at once.
 * With an exit node connection it asks a yes/cancel question, and with any other active connection
 * a yes/no/cancel question; both answers go through ReactToPopupResult. Every path that quits ends
 * in ILifeCycleManager.ShutdownApp.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Resources;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayPopupAppControlsViewModel : Screen
    {
        private readonly IVpnConnection _vpnConnection;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetManager _meshnetManager;
        private readonly ILifeCycleManager _lifeCycleManager;
        private readonly IMessageBoxesHandler _messageBoxesHandler;

        public TrayPopupAppControlsViewModel(IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IEventFacade eventFacade,
            IMeshnetManager meshnetManager,
            ILifeCycleManager lifeCycleManager,
            IMessageBoxesHandler messageBoxesHandler)
        {
            _vpnConnection = vpnConnection;
            _uiVpnConnection = uiVpnConnection;
            _eventFacade = eventFacade;
            _meshnetManager = meshnetManager;
            _lifeCycleManager = lifeCycleManager;
            _messageBoxesHandler = messageBoxesHandler;
        }

        public void OpenApp()
        {
            SendShowShellMessage();
            SendCloseTrayMessage();
        }

        /// <summary>
        /// As an async void method, it cannot be awaited by its caller, and its exceptions are not
        /// returned to that caller; the dialogs are awaited inside it.
        /// </summary>
        public async void ShutdownApp()
        {
            if (!_vpnConnection.IsActive())
            {
                // we don't await the disable mesh on shutdown, we want the app shutdown to feel
                // as fast as possible and meshnet disabling doesn't rely on the vpn connection lifecycle.
                _meshnetManager.DisableMesh();
                RaiseShutdownAppRequested();
                return;
            }

            // An exit node connection gets its own warning naming the node, taken from the current
            // status description.
            if (_vpnConnection.Status.Description.ServerConnectRelatedInfo.IsExitNode)
            {
                await ShowExitNodeConnectedConfirmation(_vpnConnection.Status.Description.ServerConnectRelatedInfo.Name);
                return;
            }
            
            await VpnConnectedConfirmation();
        }

        private async Task ShowExitNodeConnectedConfirmation(string exitNodeName)
        {
            // Only a disconnect-and-close button and a cancel button are offered, so there is no
            // keep-connected choice here.
            var result = await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.TrayExitNodeClosingWarningTitle.GetValue(),
                TranslationKeys.TrayExitNodeClosingWarningMessage.GetValue(exitNodeName),
                TranslationKeys.TrayExitNodeClosingWarningDisconnectAndClose.GetValue(),
                TranslationKeys.TrayButtonCancel.GetValue(),
                false);
            await ReactToPopupResult(result);
        }

        private async Task VpnConnectedConfirmation()
        {
            // The labels are passed in yes, no, cancel order: disconnect, keep connected, cancel.
            var result = await _messageBoxesHandler.ShowYesNoCancelDialog(
                TranslationKeys.TrayVpnClosingWarningTitle.GetValue(),
                TranslationKeys.TrayVpnClosingWarningMessage.GetValue(),
                TranslationKeys.TrayVpnClosingWarningDisconnect.GetValue(),
                TranslationKeys.TrayVpnClosingWarningKeepConnected.GetValue(),
                TranslationKeys.TrayButtonCancel.GetValue());
            await ReactToPopupResult(result);
        }

        /// <summary>
        /// Null means cancel, and the app keeps running. False means quit without disconnecting the
        /// VPN, with meshnet disabled first. Any other value disconnects the VPN and then disables
        /// meshnet before shutting down.
        /// </summary>
        private async Task ReactToPopupResult(bool? result)
        {
            // Unlike the path with no active VPN, meshnet disabling is awaited here before
            // shutdown.
            switch (result)
            {
                case null:
                    return;
                case false:
                {
                    await _meshnetManager.DisableMesh();
                    RaiseShutdownAppRequested();
                    break;
                }
                default:
                    // shutdown vpn and meshnet.
                    await _uiVpnConnection.Disconnect();
                    await _meshnetManager.DisableMesh();
            
                    RaiseShutdownAppRequested();
                    break;
            }
        }

        private void SendShowShellMessage()
        {
            _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
        }

        private void SendCloseTrayMessage()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseTrayMessage());
        }

        private void RaiseShutdownAppRequested()
        {
            // The shutdown itself is delegated; this view model only decides when to request it.
            _lifeCycleManager.ShutdownApp();
        }
    }
}
