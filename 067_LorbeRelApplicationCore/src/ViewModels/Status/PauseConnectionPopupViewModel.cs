/*
 * Pause popup for the status bar. Each action either publishes a pause message for a fixed length,
 * asks about disconnecting until the user reconnects, or trusts the current Wi-Fi, and each one
 * closes the popup. IsActive is backed by this class's own field. The constructor sets it true and
 * Close sets it false, independent of the Screen base state. TrustCurrentWifiButtonVisibility asks
 * the auto-connect resolver afresh on every read.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Messages.Status;
using LorbeRel.EventFacade.Infrastructure;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Status
{
    public class PauseConnectionPopupViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IAutoConnectResolver _autoConnectResolver;
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;
        private readonly ITrustedWifiManager _trustedWifiManager;

        private object _popupPlacementTarget;

        public object PopupPlacementTarget
        {
            get { return _popupPlacementTarget; }
            set
            {
                Set(ref _popupPlacementTarget, value);
            }
        }

        /// <summary>
        /// Reads only _isActive, so it changes through the constructor and Close rather than
        /// through Screen activation.
        /// </summary>
        public override bool IsActive { get { return _isActive; } }

        private bool _isActive;

        public bool IsPauseVisible { get; set; }
        /// <summary>
        /// Runs the resolver on a thread-pool thread and blocks the reading thread until the result
        /// arrives, on every binding read.
        /// </summary>
        public bool TrustCurrentWifiButtonVisibility => Task.Run(() => _autoConnectResolver.IsNetworkAutoConnectable()).GetAwaiter().GetResult();

        public PauseConnectionPopupViewModel(object target,
            IEventFacade eventFacade,
            IAutoConnectResolver autoConnectResolver,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            ITrustedWifiManager trustedWifiManager,
            bool isPauseVisible)
        {
            _popupPlacementTarget = target;
            _eventFacade = eventFacade;
            _autoConnectResolver = autoConnectResolver;
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
            _trustedWifiManager = trustedWifiManager;
            // Passes the name explicitly so a change notification for IsActive is raised even
            // though IsActive has no setter.
            Set(ref _isActive, true, nameof(IsActive));
            IsPauseVisible = isPauseVisible;
        }

        public void Close()
        {
            // The close request is not awaited, so IsActive turns false as soon as closing starts,
            // not when it completes.
            TryCloseAsync();
            Set(ref _isActive, false, nameof(IsActive));
        }

        public async Task UntilConnected()
        {
            Close();

            // A true answer from the message box ends the method without publishing the
            // disconnect.
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
                return;

            await _eventFacade.PublishOnUIThreadAsync(new DisconnectFromServerMessage());
        }

        public void Pause5()
        {
            // The publish is not awaited, so Close runs right after the message is queued; the
            // three pause methods differ only in the length, for example 5 minutes here.
            _eventFacade.PublishOnUIThreadAsync(
                new PauseConnectionMessage(TimeSpan.FromMinutes(5), reconnectPause: false));
            Close();
        }

        public void PauseHour()
        {
            _eventFacade.PublishOnUIThreadAsync(
                new PauseConnectionMessage(TimeSpan.FromHours(1), reconnectPause: false));
            Close();
        }

        public void Pause15()
        {
            _eventFacade.PublishOnUIThreadAsync(
                new PauseConnectionMessage(TimeSpan.FromMinutes(15), reconnectPause: false));
            Close();
        }

        public async Task AddCurrentWiFiToTrusted()
        {
            // Close and both manager calls run on a thread-pool thread; the connected SSID is read
            // first and then wrapped in a Wifi passed to TrustWifi.
            await Task.Run(async () =>
            {
                Close();
                await _trustedWifiManager.TrustWifi(new Wifi(await _trustedWifiManager.GetConnectedWifiNetworkSSID()));
            });
        }
    }
}
