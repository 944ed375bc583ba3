namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Used for setting localization language at startup, instead of <see cref="LocalizationLanguageChangedNotification"/>.
    /// This is so that we don't mislead ourselves by counting this as an actual language change (since users don't switch it manually).
    /// </summary>
    public class InitialLocalizationLanguageSetNotification : LocalizationLanguageChangedNotification
    {
        /// <summary>
        /// Passes the language straight to the base type, so handlers registered for the base type
        /// may still receive this one unless they check the exact type.
        /// </summary>
        public InitialLocalizationLanguageSetNotification(string language) 
            : base(language) { }
    }
}
