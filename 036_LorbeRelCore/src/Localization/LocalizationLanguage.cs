/*
 * Lists UI languages: the first thirteen members, Default through TW, carry a translation key and
 * a culture name in their Description attribute; the later members carry neither.
 */
using System.ComponentModel;
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Core.Localization
{
    public enum LocalizationLanguage
    {
        /// <summary>
        /// Default has value 0, so an unset field is Default, described as en-US.
        /// </summary>
        [TranslationKey(TranslationKeys.LanguageEn)]
        [Description("en-US")]
        Default,

        [TranslationKey(TranslationKeys.LanguageDe)]
        [Description("de-DE")]
        DE,

        [TranslationKey(TranslationKeys.LanguageEs)]
        [Description("es-ES")]
        ES,

        [TranslationKey(TranslationKeys.LanguageFr)]
        [Description("fr-FR")]
        FR,

        [TranslationKey(TranslationKeys.LanguageIt)]
        [Description("it-IT")]
        IT,

        [TranslationKey(TranslationKeys.LanguageNl)]
        [Description("nl-NL")]
        NL,

        [TranslationKey(TranslationKeys.LanguagePl)]
        [Description("pl-PL")]
        PL,

        [TranslationKey(TranslationKeys.LanguagePt)]
        [Description("pt-BR")]
        BR,

        [TranslationKey(TranslationKeys.LanguageSv)]
        [Description("sv-SE")]
        SE,

        [TranslationKey(TranslationKeys.LanguageKo)]
        [Description("ko-KR")]
        KO,

        [TranslationKey(TranslationKeys.LanguageJp)]
        [Description("ja-JP")]
        JP,

        [TranslationKey(TranslationKeys.LanguageZhCN)]
        [Description("zh-CN")]
        CN,

        [TranslationKey(TranslationKeys.LanguageTw)]
        [Description("zh-TW")]
        TW,

        // Members the application's callers use
        CHINESE,
        /// <summary>
        /// Each capitalized name aliases the upper-case member before it; CHINESE follows TW (12),
        /// so both are 13, distinct from CN (11).
        /// </summary>
        Chinese = CHINESE,
        DUTCH = 14,
        Dutch = DUTCH,
        ENGLISH = 15,
        English = ENGLISH,
        FRENCH = 16,
        French = FRENCH,
        GERMAN = 17,
        German = GERMAN,
        ITALIAN = 18,
        Italian = ITALIAN,
        JAPANESE = 19,
        Japanese = JAPANESE,
        KOREAN = 20,
        Korean = KOREAN,
        POLISH = 21,
        /// <summary>
        /// PORTUGUESE_BRAZILIAN takes 22 from POLISH = 21, apart from BR (7) and Portuguese (23).
        /// </summary>
        PORTUGUESE_BRAZILIAN,
        Polish = POLISH,
        Portuguese = 23,
        /// <summary>
        /// SPANISH follows Portuguese = 23, so it is 24 and SWEDISH 25.
        /// </summary>
        SPANISH,
        SWEDISH,
        Spanish = SPANISH,
        Swedish = SWEDISH,
        TAIWANESE = 26,
        Taiwanese = TAIWANESE,
        /// <summary>
        /// en_US is 27, a separate value from Default (0).
        /// </summary>
        en_US = 27
    }
}
