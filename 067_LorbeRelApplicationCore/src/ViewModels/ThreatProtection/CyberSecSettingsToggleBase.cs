/*
 * Backs a settings toggle for the CyberSec feature. The CyberSec property reads live state from
 * the injected manager, and setting it starts an enable or disable attempt that publishes a
 * settings-changed event on success. The manager's status-update and VPN-reconnection events both
 * raise a change notification for CyberSec, so the bound view re-reads the manager. On activation,
 * CyberSecAvailable is recomputed from the current user's services and subscriptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection
{
    public class CyberSecSettingsToggleBase : Screen
    {
        private readonly ICyberSecManager _cyberSecManager;
        private readonly IEventFacade _eventFacade;
        private readonly CurrentUser _currentUser;

        private bool _cyberSecAvailable;

        public CyberSecSettingsToggleBase(CurrentUser currentUser, ICyberSecManager cyberSecManager, IEventFacade eventFacade)
        {
            _currentUser = currentUser;
            _cyberSecManager = cyberSecManager;
            _eventFacade = eventFacade;
            cyberSecManager.VpnReconnectionNeeded += CyberSecManagerOnVpnReconnectionNeeded;
            cyberSecManager.CyberSecStatusUpdated += UpdateCyberSecStatus;
        }

        public bool CyberSecAvailable
        {
            get => _cyberSecAvailable;
            set => Set(ref _cyberSecAvailable, value);
        }

        /// <summary>
        /// There is no backing field, so the getter always reflects the manager. After a failed
        /// toggle, the next read returns the unchanged state.
        /// </summary>
        public bool CyberSec
        {
            get => _cyberSecManager.IsEnabled;
            set
            {
                // Skips a toggle when the view writes back the value the manager already holds.
                if (value == _cyberSecManager.IsEnabled)
                {
                    return;
                }

                // The returned task is not awaited, so the setter returns before the manager
                // finishes enabling or disabling.
                ToggleCyberSec(value);
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            CheckCyberSecAvailability();
        }

        private async Task ToggleCyberSec(bool enable)
        {
            if (enable)
            {
                if (await _cyberSecManager.TryEnable())
                {
                    _eventFacade.Publish(new GeneralSettingsChanged("241phgq854", true)).SafeIgnore();
                }
            }
            else
            {
                if (await _cyberSecManager.TryDisable())
                {
                    _eventFacade.Publish(new GeneralSettingsChanged("241phgq854", false)).SafeIgnore();
                }
            }

            // Raised whether or not the attempt succeeded, so a toggle the manager refused snaps
            // back to the manager's state in the view.
            NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void CheckCyberSecAvailability()
        {
            // Enumerable.All returns true for an empty subscription list, so a user with the
            // service and no subscriptions counts as featureVisible here.
            var featureVisible = _currentUser.User().ServiceIsAvailable(ServiceType.CyberSec) &&
                                 _currentUser.User().Subscriptions.All(s => s.ServiceType == ServiceType.CyberSec);

            CyberSecAvailable = !featureVisible;
        }

        private void UpdateCyberSecStatus(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void CyberSecManagerOnVpnReconnectionNeeded(object? sender, EventArgs<bool> eventArgs)
        {
            NotifyOfPropertyChange(nameof(CyberSec));
        }
    }
}
