/*
 * Exposes a bindable CyberSec flag that reads straight from the CyberSec manager and, when
 * written, asks the manager to enable or disable it. A successful change is broadcast on the
 * messaging bus as a general settings notification. Every path ends by raising a property change
 * for CyberSec, so the view re-reads the manager's real state after a toggle, a status update or a
 * VPN reconnection event.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Settings;
using ApplicationEventArgs = System.EventArgs;
using EventArgs = LorbeRel.Core.Common.EventArgs<bool>;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection
{
    public class CyberSecSettingsToggleBase : Screen
    {
        private readonly ICyberSecManager _cyberSecManager;
        private readonly IMessagingBus _messagingBus;

        public CyberSecSettingsToggleBase( ICyberSecManager cyberSecManager, IMessagingBus messagingBus)
        {
            _cyberSecManager = cyberSecManager;
            _messagingBus = messagingBus;
            // Both manager events only re-raise the CyberSec property change, and neither handler
            // reads the event data.
            cyberSecManager.VpnReconnectionNeeded += CyberSecManagerOnVpnReconnectionNeeded;
            cyberSecManager.CyberSecStatusUpdated += UpdateCyberSecStatus;
        }

        public bool CyberSec
        {
            // The getter holds no local copy, so the bound value is always whatever the manager
            // reports at read time.
            get => _cyberSecManager.IsEnabled;
            set
            {
                // Writing the current value returns early, so the manager is not called and
                // nothing is broadcast.
                if (value == _cyberSecManager.IsEnabled)
                    return;

                // The returned task is not awaited, so the setter returns before the enable or
                // disable attempt has finished.
                ToggleCyberSec(value);
            }
        }

        private async Task ToggleCyberSec(bool enable)
        {
            if (enable)
            {
                if (await _cyberSecManager.TryEnable())
                {
                    // The settings-changed notification is raised only when the attempt succeeds,
                    // and it carries the new value true.
                    _messagingBus.RaiseEvent(new GeneralSettingsChangedNotification("241phgq854", true));
                }
            }
            else
            {
                if (await _cyberSecManager.TryDisable())
                {
                    _messagingBus.RaiseEvent(new GeneralSettingsChangedNotification("241phgq854", false));
                }
            }

            // This runs whether or not the attempt succeeded, so after a failed toggle the view
            // re-reads the manager and shows the unchanged state.
            this.NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void UpdateCyberSecStatus(object sender, ApplicationEventArgs e)
        {
            this.NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void CyberSecManagerOnVpnReconnectionNeeded(object sender, EventArgs eventArgs)
        {
            this.NotifyOfPropertyChange(nameof(CyberSec));
        }
    }
}
