/*
 * Chooses which threat protection page to show. On activation it prelaunches, checks whether the
 * feature is deprecated, caches that answer and publishes a message for either the deprecated
 * screen or the main screen. The matching HandleAsync overloads then activate that child. The
 * disclaimer screen is shown only when its own message arrives. When feature availability changes
 * while this conductor is active, it checks again and rebuilds only if the deprecated status
 * differs from the cached one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using ShowDeprecatedScreenMessage = LorbeRel.Core.Messages.ThreatProtection.PageNavigation.ShowDeprecatedScreenMessage;
using Screen = Caliburn.Micro.Screen;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection
{
    public class ThreatProtectionConductorViewModel : Conductor<Screen>.Collection.OneActive, IHandle<ShowThreatProtectionScreenMessage>,
        IHandle<ShowDisclaimerScreenMessage>, IHandle<FeatureAvailabilityChanged>,
        IHandle<ShowDeprecatedScreenMessage>
    {
        private readonly ThreatProtectionViewModel _threatProtection;
        private readonly DisclaimerScreenViewModel _disclaimerScreen;
        private readonly DeprecatedScreenViewModel _deprecatedScreen;
        private readonly IThreatProtectionPrelauncher _prelauncher;
        private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
        private readonly IEventFacade _eventFacade;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// This holds the result of the last ActivateThreatProtectionWindow run and is false until
        /// the first activation.
        /// </summary>
        private bool _cachedDeprecatedStatus;

        public ThreatProtectionConductorViewModel(
            ThreatProtectionViewModel threatProtection,
            DisclaimerScreenViewModel disclaimerScreen,
            DeprecatedScreenViewModel deprecatedScreen,
            IThreatProtectionPrelauncher prelauncher,
            IEventFacade eventFacade,
            IThreatProtectionAvailabilityCheck availabilityCheck,
            ITranslationProvider translationProvider)
        {
            _threatProtection = threatProtection;
            _disclaimerScreen = disclaimerScreen;
            _deprecatedScreen = deprecatedScreen;
            _prelauncher = prelauncher;
            _availabilityCheck = availabilityCheck;
            _translationProvider = translationProvider;
            _eventFacade = eventFacade;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await ActivateThreatProtectionWindow(cancellationToken);
        }

        public async Task HandleAsync(ShowThreatProtectionScreenMessage message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_threatProtection, cancellationToken);
        }

        public async Task HandleAsync(ShowDisclaimerScreenMessage message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_disclaimerScreen, cancellationToken);
        }

        public async Task HandleAsync(ShowDeprecatedScreenMessage message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_deprecatedScreen, cancellationToken);
        }

        public async Task HandleAsync(FeatureAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // Changes are ignored while inactive, because the next activation runs the full check
            // anyway.
            if (!IsActive)
            {
                return;
            }

            var isDeprecated = await _availabilityCheck.IsDeprecated(cancellationToken);

            // For example, if the cache is false and the check now returns true, the window logic
            // runs again and the deprecated screen is requested; false and false does nothing.
            if (_cachedDeprecatedStatus != isDeprecated)
            {
                // This queries IsDeprecated a second time inside ActivateThreatProtectionWindow
                // and stores that newer answer in the cache.
                await ActivateThreatProtectionWindow(cancellationToken);
            }
        }

        private async Task ActivateThreatProtectionWindow(CancellationToken cancellationToken)
        {
            _prelauncher.Prelaunch(true);
            // The cache is refreshed on every activation, so a later availability change is
            // compared against this value.
            _cachedDeprecatedStatus = await _availabilityCheck.IsDeprecated(cancellationToken);

            if (_cachedDeprecatedStatus)
            {
                // The publish task is not awaited, so the screen switch happens later, in the
                // HandleAsync for the message, after this method has returned.
                _eventFacade.PublishOnUIThreadAsync(new ShowDeprecatedScreenMessage());
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new ShowThreatProtectionScreenMessage());
            }
        }
    }
}
