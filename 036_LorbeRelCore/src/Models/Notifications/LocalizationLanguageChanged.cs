/*
 * Event announcing a language switch; both culture and language code must be set when the object
 * is initialized.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

public sealed class LocalizationLanguageChanged : IEvent
{
    public required string LocalizationCulture { get; set; }
    public required string LanguageCode { get; set; }
}
