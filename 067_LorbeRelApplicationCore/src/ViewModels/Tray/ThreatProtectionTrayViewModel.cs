/*
 * A tray switch for threat protection that shows whether the feature is available and running, and
 * lets the user toggle it. On activation it asks the availability check and reads the initiator's
 * current state. After that, availability is refreshed on every FeatureAvailabilityChanged, and
 * the running flag follows ToggleThreatProtectionFromViewModelMessage. A click only publishes
 * ToggleThreatProtectionMessage, so the switch changes when the reply message arrives rather than
 * on the click itself.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Models.ThreatProtection;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class ThreatProtectionTrayViewModel :
        Screen,
        IHandle<FeatureAvailabilityChanged>,
        IHandle<ToggleThreatProtectionFromViewModelMessage>
    {
        private readonly IThreatProtectionInitiator _threatProtectionInitiator;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _settings;
        /// <summary>
        /// Null until activation or the first state message; while it is null, toggles are ignored.
        /// </summary>
        private bool? _isRunning;
        private bool _available;

        public ThreatProtectionTrayViewModel(
            IThreatProtectionInitiator threatProtectionInitiator,
            IEventFacade eventFacade,
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
            IAppSettingsManager settings)
        {
            _threatProtectionInitiator = threatProtectionInitiator;
            _eventFacade = eventFacade;
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            _settings = settings;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await UpdateThreatProtectionAvailability();
            // Any state other than Enabled shows as not running.
            IsRunning = _threatProtectionInitiator.FeatureState == ThreatProtectionState.Enabled;

            await base.OnActivateAsync(cancellationToken);
        }

        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public bool? IsRunning
        {
            get => _isRunning;
            private set => Set(ref _isRunning, value);
        }

        public void ToggleThreatProtection()
        {
            if (IsRunning == null)
            {
                return;
            }

            // Until the intro has been shown, the tray closes and the main window opens on the
            // threat protection tab; the toggle message is published in both cases.
            if (!_settings.Get().ThreatProtectionIntroShowed)
            {
                ShowThreatProtectionTab();
            }
            _eventFacade.PublishOnUIThreadAsync(new ToggleThreatProtectionMessage());
        }

        /// <summary>
        /// Publishes, without awaiting, a tray close, a shell show and a tab switch, in that order.
        /// </summary>
        private void ShowThreatProtectionTab()
        {
            _eventFacade.PublishOnUIThreadAsync(new CloseTrayMessage());
            _eventFacade.PublishOnUIThreadAsync(new ShowShellMessage());
            _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionTabMessage());
        }

        public async Task HandleAsync(FeatureAvailabilityChanged message, CancellationToken cancellationToken)
        {
            await UpdateThreatProtectionAvailability();
        }

        private async Task UpdateThreatProtectionAvailability()
        {
            // Availability is replaced with each fresh answer, so it can turn off as well as on.
            bool threatProtectionAvailable = await _threatProtectionAvailabilityCheck.IsAvailable();
            Available = threatProtectionAvailable;
        }

        public Task HandleAsync(ToggleThreatProtectionFromViewModelMessage message, CancellationToken cancellationToken)
        {
            // The flag is set from the reported state rather than flipped, so a repeated message
            // does not change it.
            IsRunning = message.ThreatProtectionEnabled;

            return Task.CompletedTask;
        }
    }
}
