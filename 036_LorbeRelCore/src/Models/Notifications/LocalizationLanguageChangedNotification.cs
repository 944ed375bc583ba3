/*
 * Event carrying a language string, set by the constructor and exposed read-only to handlers.
 */
namespace LorbeRel.Core.Models.Notifications
{
    public class LocalizationLanguageChangedNotification : Event
    {
        public string Language { get; }

        public LocalizationLanguageChangedNotification(string language)
        {
            Language = language;
        }
    }
}
