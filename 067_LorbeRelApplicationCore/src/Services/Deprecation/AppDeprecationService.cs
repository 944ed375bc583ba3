using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.Dialog;
using DialogService = LorbeRel.Core.Enums.DialogService;

namespace LorbeRel.Application.Core.Services.Deprecation
{
    public class AppDeprecationService : IAppDeprecationService
    {
        private readonly IEventFacade _eventFacade;
        private readonly IFeatureConfigFacade _featureConfigFacade;

        public AppDeprecationService(IEventFacade eventFacade, IFeatureConfigFacade featureConfigFacade)
        {
            _eventFacade = eventFacade;
            _featureConfigFacade = featureConfigFacade;
        }

        /// <summary>
        /// Returns false when the feature config does not mark the app retired. Otherwise it asks
        /// for the deprecated screen as a modal dialog and returns true without waiting for that
        /// publish.
        /// </summary>
        public async Task<bool> DeprecationCheck()
        {
            var isDeprecated = await _featureConfigFacade.IsAppDeprecated(CancellationToken.None);
            if (!isDeprecated)
            {
                return false;
            }

            _eventFacade.Publish(new ModalDialogShowRequested(DialogService.AppDeprecatedViewModel));
            return true;
        }
    }
}
