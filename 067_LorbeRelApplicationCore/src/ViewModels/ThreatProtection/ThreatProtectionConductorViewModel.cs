/*
 * Top-level breadcrumb conductor for the threat protection page, choosing between the main,
 * disclaimer and deprecated screens. Activation prelaunches the feature, asks the availability
 * check whether the feature is deprecated, caches that answer and publishes a show message.
 * Handlers for those messages, such as this class's HandleAsync overloads, then activate the
 * matching child screen. A FeatureAvailabilityChanged message re-runs that path only while active,
 * and only when the deprecated status differs from the cached one. The Title comes from a
 * translation key and is re-announced whenever the language changes.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages;
using LorbeRel.Application.ViewModels.ThreatProtection.Pages;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.Application;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using ShowDeprecatedScreenMessage = LorbeRel.Core.Messages.ThreatProtection.PageNavigation.ShowDeprecatedScreenMessage;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection 
{
    public class ThreatProtectionConductorViewModel : Conductor<Screen>.Collection.OneActive,
        IBreadcrumb,
        INotifyPropertyChanged,
        IHandle<ShowThreatProtectionScreenMessage>,
        IHandle<ShowDisclaimerScreenMessage>,
        IHandle<FeatureAvailabilityChanged>,
        IHandle<ShowDeprecatedScreenMessage>

    {
        private readonly ThreatProtectionViewModel _threatProtection;
        private readonly DisclaimerScreenViewModel _disclaimerScreen;
        private readonly ThreatProtectionDeprecatedScreenViewModel _deprecatedScreen;
        private readonly IThreatProtectionPrelauncher _prelauncher;
        private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
        private readonly IEventFacade _eventFacade;
        private readonly ITranslationProvider _translationProvider;

        /// <summary>
        /// Holds the deprecated answer from the last ActivateThreatProtectionWindow run. It is
        /// compared against a fresh check, so availability changes that keep the same status do not
        /// rebuild the screen.
        /// </summary>
        private bool _cachedDeprecatedStatus;

        public IBreadcrumb ParentCrumb { get; set; }

        public string Title
        {
            get => TranslationKeys.ThreatProtectionPageTitle.GetValue();
            // Writes are ignored; the title always comes from the translation key.
            set { }
        }

        public ThreatProtectionConductorViewModel(
            ThreatProtectionViewModel threatProtection,
            DisclaimerScreenViewModel disclaimerScreen,
            ThreatProtectionDeprecatedScreenViewModel deprecatedScreen,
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

            // Only raises a change notification, so bindings re-read the getter and pick up the
            // new language.
            _translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(nameof(Title)));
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
            // While inactive nothing is checked; the next activation runs a fresh check anyway.
            if (!IsActive)
            {
                return;
            }

            var isDeprecated = await _availabilityCheck.IsDeprecated(cancellationToken);

            if (_cachedDeprecatedStatus != isDeprecated)
            {
                // Example: cached is false and the check now returns true, so the window path
                // re-runs and publishes ShowDeprecatedScreenMessage.
                await ActivateThreatProtectionWindow(cancellationToken);
            }
        }

        private async Task ActivateThreatProtectionWindow(CancellationToken cancellationToken)
        {
            _prelauncher.Prelaunch(true);

            _cachedDeprecatedStatus = await _availabilityCheck.IsDeprecated(cancellationToken);

            // The published message is not awaited here. The screen switch happens when a handler
            // receives the message on the UI thread.
            if (_cachedDeprecatedStatus)
            {
                _eventFacade.PublishOnUIThreadAsync(new ShowDeprecatedScreenMessage());
            }
            else
            {
                _eventFacade.PublishOnUIThreadAsync(new ShowThreatProtectionScreenMessage());
            }
        }
    }
}
