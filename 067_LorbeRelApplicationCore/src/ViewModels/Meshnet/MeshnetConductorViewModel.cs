/*
 * Hosts the Meshnet page and shows either the normal Meshnet screen or the screen saying Meshnet
 * is deprecated. On each activation it asks the availability checker which screen applies and
 * publishes the matching "shown" event. A deprecation message can switch to the deprecated screen
 * later, and ShowMeshnetMainWindow switches back. Both child screens are conducted by this
 * instance, so they activate and deactivate with it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.Update;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Navigation;
using Action = System.Action;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetConductorViewModel : Conductor<Screen>.Collection.OneActive,
                                             IHandle<ShowMeshnetDeprecatedScreenMessage>,
                                             IBreadcrumb
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
        private readonly MeshnetViewModel _meshnetViewModel;
        private readonly MeshnetDeprecatedViewModel _meshnetDeprecatedViewModel;
        private readonly IEventFacade _eventFacade;

        public MeshnetConductorViewModel(IAppSettingsManager appSettingsManager,
                                         IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
                                         MeshnetViewModel meshnetViewModel,
                                         MeshnetDeprecatedViewModel meshnetDeprecatedViewModel,
                                         ITranslationProvider translationProvider,
                                         IEventFacade eventFacade)
        {
            _appSettingsManager = appSettingsManager;
            _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
            _meshnetViewModel = meshnetViewModel;
            _meshnetDeprecatedViewModel = meshnetDeprecatedViewModel;
            _eventFacade = eventFacade;
            // ConductWith ties each child's activation and deactivation to this conductor, so they
            // follow the page's lifecycle.
            _meshnetViewModel.ConductWith(this);
            _meshnetDeprecatedViewModel.ConductWith(this);
            // The title is looked up on every read, so raising a change on each language switch
            // makes bound views fetch the translated text again.
            translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(() => Title));
        }
        
        public IBreadcrumb ParentCrumb { get; set; }
        
        public string Title
        {
            get { return TranslationKeys.Meshnet.GetValue(); }
            // The setter is empty because IBreadcrumb needs a settable Title, but the value always
            // comes from translation.
            set { }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _appSettingsManager.Get();

            // The check runs on every activation, so reopening the page picks up a deprecation
            // that was found since the last visit.
            if (await _meshnetAvailabilityChecker.IsMeshnetDeprecated())
            {
                // The event is published without being awaited and with no cancellation, so
                // analytics neither delay nor block the screen switch.
                _eventFacade.Publish(new MeshnetNeedsUpdateShown(), CancellationToken.None).SafeIgnore(false);
                await ActivateItemAsync(_meshnetDeprecatedViewModel, cancellationToken);
            }
            else 
            {
                _eventFacade.Publish(new MeshnetScreenShown(), CancellationToken.None).SafeIgnore(false);
                await ActivateItemAsync(_meshnetViewModel, cancellationToken);
            }
        }
        
        public async Task HandleAsync(ShowMeshnetDeprecatedScreenMessage screenMessage, CancellationToken cancellationToken)
        {
            // Returns early if the deprecated screen is already showing, so repeated messages do
            // not activate it again.
            if (ActiveItem is MeshnetDeprecatedViewModel)
            {
                return;
            }

            await ActivateItemAsync(_meshnetDeprecatedViewModel, cancellationToken);
        }

        public async Task HandleAsync(ShowMeshnetMainWindow message, CancellationToken cancellationToken)
        {
            await ActivateItemAsync(_meshnetViewModel, cancellationToken);
        }
    
        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Clears the pending accept-invite state when leaving the page, so it is not shown
            // again on the next visit.
            _meshnetViewModel.ResetShowMeshnetAcceptInvite();
            
            return base.OnDeactivateAsync(close, cancellationToken);
        }
    }
}
