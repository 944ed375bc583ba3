/*
 * Backs the threat-protection part of the tray, exposing bindable flags for section visibility,
 * login, and the on, off or pending state of web and file protection. Toggle commands log
 * analytics, show a pending state when protection is available, and publish a toggle request.
 * Running-state messages then settle each protection flag to on, off or pending. Visibility is
 * rechecked on activation and whenever availability changes, and user status messages update the
 * login flag.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Security.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using static LorbeRel.Core.Enums.UIAnalyticItemType;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.Tray
{
    public class ThreatProtectionTrayViewModel : Caliburn.Micro.Screen,
        IUiEventHandler<WebProtectionRunningStateChanged>,
        IUiEventHandler<FileProtectionRunningStateChanged>,
        IEventHandler<ThreatProtectionAvailabilityChanged>,
        IEventHandler<UserStatusChanged>
    {
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly IEventFacade _eventFacade;

        private bool available;
        private bool isUserLoggedIn;
        /// <summary>
        /// Null means a change is pending; the toggle commands ignore clicks while the matching
        /// flag is null.
        /// </summary>
        private bool? webProtectionEnabled;
        private bool? fileProtectionEnabled;
        /// <summary>
        /// Within this class these flags are only ever cleared, by the logged-out toggle commands.
        /// </summary>
        private bool webProtectionLoggedOut;
        private bool fileProtectionLoggedOut;
        
        public ThreatProtectionTrayViewModel(
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
            IEventFacade eventFacade)
        {
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            _eventFacade = eventFacade;
            // Both flags start as off rather than pending, so the toggles respond before the first
            // running-state message arrives.
            WebProtectionEnabled = false;
            FileProtectionEnabled = false;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Availability is refreshed before base activation runs.
            await UpdateThreatProtectionAvailability();
            await base.OnActivateAsync(cancellationToken);
        }
        
        public bool Available
        {
            get => available;
            set
            {
                // Each setter returns early on an unchanged value, so repeated assignments raise
                // no change notification.
                if (available == value)
                {
                    return;
                }

                available = value;
                NotifyOfPropertyChange(() => Available);
            }
        }
        
        public bool IsUserLoggedIn
        {
            get => isUserLoggedIn;
            set
            {
                if (isUserLoggedIn == value)
                {
                    return;
                }

                isUserLoggedIn = value;
                NotifyOfPropertyChange(() => IsUserLoggedIn);
            }
        }

        public bool? WebProtectionEnabled
        {
            get => webProtectionEnabled;
            set
            {
                if (webProtectionEnabled == value)
                {
                    return;
                }

                webProtectionEnabled = value;
                NotifyOfPropertyChange(() => WebProtectionEnabled);
            }
        }
        
        public bool? FileProtectionEnabled
        {
            get => fileProtectionEnabled;
            set
            {
                if (fileProtectionEnabled == value)
                {
                    return;
                }

                fileProtectionEnabled = value;
                NotifyOfPropertyChange(() => FileProtectionEnabled);
            }
        }
        
        public bool WebProtectionLoggedOut
        {
            get => webProtectionLoggedOut;
            set
            {
                if (webProtectionLoggedOut == value)
                {
                    return;
                }

                webProtectionLoggedOut = value;
                NotifyOfPropertyChange(() => WebProtectionLoggedOut);
            }
        }
        
        public bool FileProtectionLoggedOut
        {
            get => fileProtectionLoggedOut;
            set
            {
                if (fileProtectionLoggedOut == value)
                {
                    return;
                }

                fileProtectionLoggedOut = value;
                NotifyOfPropertyChange(() => FileProtectionLoggedOut);
            }
        }

        public async Task ToggleWebProtection()
        {
            if (!WebProtectionEnabled.HasValue)
            {
                return;
            }

            // The analytics name describes the requested new state: a flag that is currently on
            // gives web_protection_off.
            var item = WebProtectionEnabled.Value ? "web_protection_off" : "web_protection_on";
            SendAnalytics(item);

            // The pending state is shown only when protection is available; otherwise the flag
            // keeps its value, but the toggle request is still published.
            if (await _threatProtectionAvailabilityCheck.IsAvailable(default))
            {
                ShowLoadingWebProtection();
            }

            // Not awaited, and publishing failures are ignored, so the command returns at once.
            _eventFacade.PublishOnUIThreadAsync(new TrayToggleWebProtection(), default).SafeIgnore();
        }

        public async Task ToggleFileProtection()
        {
            if (!FileProtectionEnabled.HasValue)
            {
                return;
            }

            var item = FileProtectionEnabled.Value ? "file_protection_off" : "file_protection_on";
            SendAnalytics(item);

            if (await _threatProtectionAvailabilityCheck.IsAvailable(default))
            {
                ShowLoadingFileProtection();
            }
            
            // As with web protection, published without waiting and with failures ignored.
            _eventFacade.PublishOnUIThreadAsync(new TrayToggleFileProtection(), default).SafeIgnore();
        }

        public async Task ToggleWebProtectionLoggedOut()
        {
            // The flag is cleared first, then the shell is shown, then the tray is closed.
            WebProtectionLoggedOut = false;

            await RaiseAppAndCloseTray();
        }
        
        public async Task ToggleFileProtectionLoggedOut()
        {
            FileProtectionLoggedOut = false;

            await RaiseAppAndCloseTray();
        }

        public Task Handle(WebProtectionRunningStateChanged message, CancellationToken cancellationToken)
        {
            // Failure states leave the flag as it is, including a pending null set by a toggle.
            if (message.State is ThreatProtectionFeatureState.EnableFailed
                or ThreatProtectionFeatureState.DisableFailed or ThreatProtectionFeatureState.ServiceFailure)
            {
                return Task.CompletedTask;
            }

            if (message.State is ThreatProtectionFeatureState.Enabling or ThreatProtectionFeatureState.Disabling)
            {
                ShowLoadingWebProtection();
                return Task.CompletedTask;
            }

            // Every remaining state except CommandCompleted sets the flag to false.
            WebProtectionEnabled = message.State is ThreatProtectionFeatureState.CommandCompleted;
            return Task.CompletedTask;
        }

        public Task Handle(FileProtectionRunningStateChanged message, CancellationToken cancellationToken)
        {
            // Same mapping as the web handler, applied to the file protection flag.
            if (message.State is ThreatProtectionFeatureState.EnableFailed
                or ThreatProtectionFeatureState.DisableFailed or ThreatProtectionFeatureState.ServiceFailure)
            {
                return Task.CompletedTask;
            }

            if (message.State is ThreatProtectionFeatureState.Enabling or ThreatProtectionFeatureState.Disabling)
            {
                ShowLoadingFileProtection();
                return Task.CompletedTask;
            }

            FileProtectionEnabled = message.State is ThreatProtectionFeatureState.CommandCompleted;
            return Task.CompletedTask;
        }

        public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
        {
            await UpdateThreatProtectionAvailability();
        }

        public Task Handle(UserStatusChanged notification, CancellationToken cancellationToken)
        {
            // The login flag follows the user carried by each status message.
            IsUserLoggedIn = notification.User.IsLoggedIn();
            return Task.CompletedTask;
        }

        private async Task RaiseAppAndCloseTray()
        {
            // Awaited in sequence, so the main window is requested before the tray closes.
            await _eventFacade.PublishOnUIThreadAsync(new ShowShell());
            await _eventFacade.PublishOnUIThreadAsync(new CloseTray());
        }
        
        private async Task UpdateThreatProtectionAvailability()
        {
            // Available tracks whether the tray section should be visible, which is a different
            // check from the IsAvailable call the toggles use.
            var available = await _threatProtectionAvailabilityCheck.IsTraySectionVisible(default);
            Available = available;
        }

        private void ShowLoadingWebProtection()
        {
            // Null is the pending state the view binds to.
            WebProtectionEnabled = null;
        }

        private void ShowLoadingFileProtection()
        {
            FileProtectionEnabled = null;
        }

        private void SendAnalytics(string itemName)
        {
            // Toggle analytics are tagged as a tray toggle and sent without waiting, with failures
            // ignored.
            _eventFacade.Publish(new AnalyticsEvent(UIToggle, itemName, "tray")).SafeIgnore();
        }
    }
}
