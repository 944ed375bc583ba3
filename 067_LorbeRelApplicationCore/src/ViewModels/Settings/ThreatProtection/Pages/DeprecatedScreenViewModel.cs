/*
 * Shows the threat protection deprecation page: the base class receives the update checker and
 * event facade, this class supplies the feature-specific subheader text, and each activation asks
 * the state synchronizer to bring threat protection state back in step.
 */
using System.Threading.Tasks;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces;
using LorbeRel.Application.Core.ViewModels.Deprecation;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Updates;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages
{
    public class DeprecatedScreenViewModel : BaseFeatureDeprecatedViewModel
    {
        private readonly IThreatProtectionStateSynchronizer _threatProtectionStateSynchronize;

        public DeprecatedScreenViewModel(
            IAppUpdateChecker appUpdateChecker,
            IEventFacade eventFacade,
            IThreatProtectionStateSynchronizer threatProtectionStateSynchronize,
            IMessagingBus messagingBus)
            : base(appUpdateChecker, eventFacade)
        {
            _threatProtectionStateSynchronize = threatProtectionStateSynchronize;
        }

        /// <summary>
        /// Replaces the base page's subheader with the threat protection text from the translation
        /// resources.
        /// </summary>
        protected override string InitialSubHeaderText => Translations.ThreatProtectionDeprecatedVersionViewSubheader;

        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Runs on every activation, before the page is shown. The two flags go to Synchronize
            // exactly as written, and their meaning is defined by the synchronizer.
            await _threatProtectionStateSynchronize.Synchronize(true, false);
        }
    }
}
