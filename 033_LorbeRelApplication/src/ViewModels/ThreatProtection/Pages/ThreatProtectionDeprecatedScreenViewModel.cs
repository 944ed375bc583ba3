/*
 * Deprecation screen for the threat protection feature, built on BaseFeatureDeprecatedViewModel
 * and also acting as a breadcrumb node. It supplies a translated title and the feature's
 * sub-header text. When the language changes, it reassigns the sub-header.
 */
using System;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.Localization;
using LorbeRel.Resources;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Updates;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Pages
{
    public class ThreatProtectionDeprecatedScreenViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
    {
        private readonly IThreatProtectionStateSynchronizer _threatProtectionStateSynchronize;

        private IBreadcrumb _parentCrumb;

        /// <summary>
        /// An equal value is ignored, so the change event fires only when the parent really
        /// changes.
        /// </summary>
        public IBreadcrumb ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange(nameof(ParentCrumb));
            }
        }

        /// <summary>
        /// The getter always returns the current translation. The setter stores nothing and only
        /// raises a change notification when given a different string, which makes bindings reread
        /// the translation.
        /// </summary>
        public string Title
        {
            get => TranslationKeys.ThreatProtection.GetValue();
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Title));
            }
        }

        protected override string InitialSubHeaderText => TranslationKeys.ThreatProtectionRestrictMaliceSubHeaderText.GetValue();

        public ThreatProtectionDeprecatedScreenViewModel(
            IAppUpdateChecker appUpdateChecker,
            IEventFacade eventFacade,
            IThreatProtectionStateSynchronizer threatProtectionStateSynchronize,
            ITranslationProvider translationProvider)
        : base(appUpdateChecker, eventFacade, translationProvider)
        {
            _threatProtectionStateSynchronize = threatProtectionStateSynchronize;
        }

        /// <summary>
        /// Reassigns SubHeaderText from the same key as InitialSubHeaderText, so the two stay in
        /// step after a language switch.
        /// </summary>
        protected override void HandleLanguageChanged(object sender, EventArgs e)
        {
            SubHeaderText = TranslationKeys.ThreatProtectionRestrictMaliceSubHeaderText.GetValue();
        }
    }
}
