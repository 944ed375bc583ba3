/*
 * Holds string keys for general settings: theme, toggles, language, settings sections, referral
 * sharing and protocol choice. Most values come from nameof and equal their identifiers. The
 * referral and share group uses literals whose text differs from the identifier. The class is
 * internal, so only its own assembly, or one granted access, can read these constants.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Settings.General;

internal static class SettingsGeneralUserJourney
{
    /// <summary>
    /// Toggle keys come in On/Off pairs, and the caller maps the new switch state to one of the
    /// two.
    /// </summary>
    public const string AppThemeLightSelected = nameof(AppThemeLightSelected);
    public const string AppThemeDarkSelected = nameof(AppThemeDarkSelected);
    public const string RunDiagnosticsClicked = nameof(RunDiagnosticsClicked);
    public const string SendStatisticsToggledOn = nameof(SendStatisticsToggledOn);
    public const string SendStatisticsToggledOff = nameof(SendStatisticsToggledOff);
    public const string LaunchOnStartupToggledOn = nameof(LaunchOnStartupToggledOn);
    public const string LaunchOnStartupToggledOff = nameof(LaunchOnStartupToggledOff);
    public const string StartMinimizedToggledOn = nameof(StartMinimizedToggledOn);
    public const string StartMinimizedToggledOff = nameof(StartMinimizedToggledOff);
    public const string AllowBackgroundProcessesToggledOn = nameof(AllowBackgroundProcessesToggledOn);
    public const string AllowBackgroundProcessesToggledOff = nameof(AllowBackgroundProcessesToggledOff);
    public const string ShowNotificationsToggledOn = nameof(ShowNotificationsToggledOn);
    public const string ShowNotificationsToggledOff = nameof(ShowNotificationsToggledOff);

    /// <summary>
    /// There are thirteen language keys, each value identical to its identifier, so supporting
    /// another language needs another constant here.
    /// </summary>
    public const string LanguageEnglishSelected = nameof(LanguageEnglishSelected);
    public const string LanguageGermanSelected = nameof(LanguageGermanSelected);
    public const string LanguageSpanishSelected = nameof(LanguageSpanishSelected);
    public const string LanguageFrenchSelected = nameof(LanguageFrenchSelected);
    public const string LanguageItalianSelected = nameof(LanguageItalianSelected);
    public const string LanguageKoreanSelected = nameof(LanguageKoreanSelected);
    public const string LanguageJapaneseSelected = nameof(LanguageJapaneseSelected);
    public const string LanguageChineseSelected = nameof(LanguageChineseSelected);
    public const string LanguageTaiwaneseSelected = nameof(LanguageTaiwaneseSelected);
    public const string LanguageDutchSelected = nameof(LanguageDutchSelected);
    public const string LanguagePolishSelected = nameof(LanguagePolishSelected);
    public const string LanguagePortugueseBrazilianSelected = nameof(LanguagePortugueseBrazilianSelected);
    public const string LanguageSwedishSelected = nameof(LanguageSwedishSelected);

    /// <summary>
    /// There are six settings-section keys built with nameof, one per page named.
    /// </summary>
    public const string GeneralSettingsSelected = nameof(GeneralSettingsSelected);
    public const string AccountSettingsSelected = nameof(AccountSettingsSelected);
    public const string ConnectionSettingsSelected = nameof(ConnectionSettingsSelected);
    public const string KillSwitchSettingsSelected = nameof(KillSwitchSettingsSelected);
    public const string SplitTunnelingSettingsSelected = nameof(SplitTunnelingSettingsSelected);
    public const string MeshnetSettingsSelected = nameof(MeshnetSettingsSelected);

    /// <summary>
    /// These are three further menu-entry keys, each value equal to its identifier.
    /// </summary>
    public const string MoreFromMelranexSelected = nameof(MoreFromMelranexSelected);
    public const string ReferAFriendSelected = nameof(ReferAFriendSelected);
    public const string TermsSelected = nameof(TermsSelected);

    /// <summary>
    /// These are literals, not nameof. The identifiers end in UserJourneyEventName but the values
    /// do not, and casing can differ: ReferralOpenFaqClickedUserJourneyEventName holds
    /// "ReferralOpenFAQClicked". Renaming an identifier here leaves its value unchanged.
    /// </summary>
    public const string ReferralCopyLinkClickedUserJourneyEventName = "ReferralCopyLinkClicked";
    public const string ReferralOpenFaqClickedUserJourneyEventName = "ReferralOpenFAQClicked";
    public const string ReferralTosClickedUserJourneyEventName = "ReferralTOSClicked";
    public const string ShareOnFacebookClickedUserJourneyEventName = "ShareOnFacebookClicked";
    public const string ShareOnMessengerClickedUserJourneyEventName = "ShareOnMessengerClicked";
    public const string ShareOnXClickedUserJourneyEventName = "ShareOnXClicked";
    public const string ShareOnWhatsAppClickedUserJourneyEventName = "ShareOnWhatsAppClicked";
    public const string ShareViaEmailClickedUserJourneyEventName = "ShareViaEmailClicked";
    public const string ShareViaGmailClickedUserJourneyEventName = "ShareViaGmailClicked";
    public const string ShareOnLinkedInClickedUserJourneyEventName = "ShareOnLinkedInClicked";

    /// <summary>
    /// There are five protocol keys including Auto, each value equal to its identifier, for example
    /// "ProtocolSelectedOpenVpnTcp".
    /// </summary>
    public const string ProtocolSelectedCalroRio = nameof(ProtocolSelectedCalroRio);
    public const string ProtocolSelectedOpenVpnUdp = nameof(ProtocolSelectedOpenVpnUdp);
    public const string ProtocolSelectedOpenVpnTcp = nameof(ProtocolSelectedOpenVpnTcp);
    public const string ProtocolSelectedValsaLia = nameof(ProtocolSelectedValsaLia);
    public const string ProtocolSelectedAuto = nameof(ProtocolSelectedAuto);
}
