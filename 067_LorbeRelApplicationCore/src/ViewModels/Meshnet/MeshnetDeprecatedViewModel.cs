/*
 * Screen telling the user that Meshnet needs an app update. It supplies the Meshnet subheader text
 * to the shared deprecation base and re-syncs Meshnet state when shown. It also publishes a click
 * event before handing over to the base update flow.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.Update;
using LorbeRel.Core.Updates;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Deprecation;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetDeprecatedViewModel : BaseFeatureDeprecatedViewModel
    {
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IEventFacade _eventFacade;

        public MeshnetDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, 
                                          IEventFacade eventFacade,
                                          IMeshnetStateController meshnetStateController) : base(appUpdateChecker, eventFacade)
        {
            _meshnetStateController = meshnetStateController;
            _eventFacade = eventFacade;
        }
        
        /// <summary>
        /// Read by the base class to fill its subheader, translated when it is read.
        /// </summary>
        protected override string InitialSubHeaderText => TranslationKeys.MeshnetDeprecatedAlertSubHeaderText.GetValue();
        
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The sync runs only while the activation is not cancelled, so a cancelled activation
            // triggers no state change.
            if (!cancellationToken.IsCancellationRequested)
            {
                // The false argument is passed as shown; what it selects belongs to the state
                // controller.
                await _meshnetStateController.Synchronize(false);
            }
        }

        public override async Task UpdateApplication()
        {
            // The event is awaited before the base update runs, so it is published before the
            // update flow starts.
            await _eventFacade.Publish(new MeshnetUpdateNowClicked(), CancellationToken.None);
            await base.UpdateApplication();
        }
    }
}
