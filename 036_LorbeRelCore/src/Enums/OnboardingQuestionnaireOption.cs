/*
 * Lists the answers of an onboarding questionnaire step. Each answer carries a translation key for
 * its shown text and an analytics label. Values step by ten from 10 to 60, and Skip stands for
 * choosing none of the others.
 */
using LorbeRel.Resources;
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Enums;

public enum OnboardingQuestionnaireOption
{
    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_DailySecurityAndPrivacy)]
    [AnalyticsDescription("daily_security_and_privacy")]
    DailySecurityAndPrivacy = 10,

    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_SafetyOnPublicNetworks)]
    [AnalyticsDescription("safety_on_public_networks")]
    SafetyOnPublicNetworks = 20,

    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_ContentAndServices)]
    [AnalyticsDescription("content_and_services")]
    ContentAndServices = 30,

    /// <summary>
    /// This analytics label is longer than the member name, so labels cannot be derived from member
    /// names.
    /// </summary>
    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_RestrictedNetworks)]
    [AnalyticsDescription("secure_connection_on_restricted_networks")]
    RestrictedNetworks = 40,

    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_Gaming)]
    [AnalyticsDescription("gaming")]
    Gaming = 50,

    [TranslationKey(TranslationKeys.OldOnboarding_StepTwo_Skip)]
    [AnalyticsDescription("skip")]
    Skip = 60
}
