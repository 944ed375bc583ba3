/*
 * Lists onboarding questionnaire answers, each tied to a translation key for its display text and
 * an analytics description string. Values step by ten from 10 to 50. The alias pins
 * AnalyticsDescription to the Core.Attributes type while Contracts.Attributes is also imported.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Contracts.Attributes;
using LorbeRel.Resources;
using AnalyticsDescription = LorbeRel.Core.Attributes.AnalyticsDescription;

namespace LorbeRel.Core.Enums;

public enum LeapOnboardingQuestionnaireOption
{
        [TranslationKey(TranslationKeys.QuestionnaireOptionDailyPrivacySecurity)]
        [AnalyticsDescription("daily_privacy_and_security")]
        DailyPrivacyAndSecurity = 10,

        [TranslationKey(TranslationKeys.QuestionnaireOptionSafetyOnPublicNetworks)]
        [AnalyticsDescription("safety_on_public_networks")]
        SafetyOnPublicNetworks = 20,

        [TranslationKey(TranslationKeys.QuestionnaireOptionContentAndServices)]
        [AnalyticsDescription("content_and_services")]
        ContentAndServices = 30,

        /// <summary>
        /// The analytics string here differs from the member name, so renaming the member leaves
        /// reported data unchanged.
        /// </summary>
        [TranslationKey(TranslationKeys.QuestionnaireOptionRestrictedNetworks)]
        [AnalyticsDescription("secure_connection_in_restricted_areas")]
        RestrictedNetworks = 40,

        [TranslationKey(TranslationKeys.QuestionnaireOptionGaming)]
        [AnalyticsDescription("gaming")]
        Gaming = 50
}
