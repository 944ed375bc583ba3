/*
 * Backs the Meshnet page shown through BaseFeatureDeprecatedViewModel. It also acts as a
 * breadcrumb, with a settable parent and a translated title. Activation synchronizes the meshnet
 * state controller. The update action publishes a button event before deferring to the base
 * update. The sub-header text comes from a translation key and is re-read whenever the language
 * changes.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public class MeshnetDeprecatedViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
    {
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IEventFacade _eventFacade;
        private IBreadcrumb _parentCrumb;

        public IBreadcrumb ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                // The static Equals treats the same instance, or two nulls, as no change, so no
                // notification is raised.
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange(nameof(ParentCrumb));
            }
        }

        public string Title
        {
            // The getter re-reads the translation on every access. The setter never stores its
            // value. It only raises a notification when the value differs from the current
            // translation, which prompts bindings to read the translated text again.
            get => TranslationKeys.Meshnet.GetValue();
            set
            {
                if (string.Equals(Title, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Title));
            }
        }
        protected override string InitialSubHeaderText => TranslationKeys.MeshnetIntroductionHeaderText.GetValue();

        public MeshnetDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade, IMeshnetStateController meshnetStateController, ITranslationProvider translationProvider) :
            base(appUpdateChecker, eventFacade, translationProvider)
        {
            _meshnetStateController = meshnetStateController;
            _eventFacade = eventFacade;
        }

        protected override void HandleLanguageChanged(object sender, System.EventArgs e)
        {
            // This override re-reads the same key the base uses for the initial sub-header, so the
            // text follows the active language.
            SubHeaderText = TranslationKeys.MeshnetIntroductionHeaderText.GetValue();
        }

        /// <summary>
        /// Base activation is not called here. Synchronization runs only while the activation is
        /// not cancelled.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                await _meshnetStateController.Synchronize(false);
            }
        }

        public override async Task UpdateApplication()
        {
            // The event is published first and not awaited. The base update is then awaited.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "update_now", "meshnet_needs_update", null)).SafeIgnore();
            await base.UpdateApplication();
        }
    }
}
