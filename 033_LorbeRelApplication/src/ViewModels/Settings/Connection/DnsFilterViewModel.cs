/*
 * Presents the DNS filtering toggle and keeps it in step with the manager that actually enables or
 * disables the filter. A user change to CyberSec raises PropertyChanged, which this class handles
 * itself and turns into an enable or disable request when the value differs from the manager's
 * state. Manager events write the backing field directly and then notify, so the same handler sees
 * matching values and sends no request back.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    /// <summary>
    /// Responsible for handling presentation logic of dns filter settings.
    /// </summary>
    public class DnsFilterViewModel : Screen
    {
        private readonly ICyberSecManager _cyberSecManager;
        private readonly IEventFacade _eventFacade;

        private bool _cyberSec;

        public DnsFilterViewModel(ICyberSecManager cyberSecManager, IEventFacade eventFacade)
        {
            _cyberSecManager = cyberSecManager;
            _eventFacade = eventFacade;

            // Set before this class subscribes to its own PropertyChanged, so the initial sync
            // cannot trigger an enable or disable call.
            CyberSec = _cyberSecManager.IsEnabled;
            cyberSecManager.VpnReconnectionNeeded += CyberSecManagerOnVpnReconnectionNeeded;
            cyberSecManager.CyberSecStatusUpdated += UpdateCyberSecStatus;
            PropertyChanged += OnPropertychanged;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
        }
        
        public bool CyberSec
        {
            get => _cyberSec;
            set
            {
                if (_cyberSec == value)
                {
                    return;
                }

                _cyberSec = value;
                NotifyOfPropertyChange(nameof(CyberSec));
            }
        }
        
         /// <summary>
         /// Publishes the matching click event without awaiting it, then awaits the manager's
         /// enable or disable attempt.
         /// </summary>
         private async Task ToggleCyberSec(bool enable)
        {
            if (enable)
            {
                _eventFacade.Publish<DnsFilteringModeEnableClicked>().SafeIgnore();
                await _cyberSecManager.TryEnable();
            }
            else
            {
                _eventFacade.Publish<DnsFilteringModeDisableClicked>().SafeIgnore();
                await _cyberSecManager.TryDisable();
            }
        }
        
        private void UpdateCyberSecStatus(object sender, EventArgs e)
        {
            // Takes the manager's current status, then raises a change notification.
            _cyberSec = _cyberSecManager.IsEnabled;
            NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void CyberSecManagerOnVpnReconnectionNeeded(object sender, EventArgs<bool> eventArgs)
        {
            // Only re-notifies; OnPropertychanged then compares the shown value with the manager
            // again.
            NotifyOfPropertyChange(nameof(CyberSec));
        }

        private void OnPropertychanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CyberSec))
            {
                // This check is what stops a loop: after a manager-driven update both sides agree,
                // so no request is sent.
                if (CyberSec == _cyberSecManager.IsEnabled)
                {
                    return;
                }

                // Started without awaiting, so the property change returns at once while the
                // request runs.
                ToggleCyberSec(CyberSec).SafeIgnore();
            }
        }                          
    }
}
