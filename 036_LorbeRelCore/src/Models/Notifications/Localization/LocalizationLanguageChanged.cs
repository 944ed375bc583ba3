/*
 * Event whose culture and language code must both be set in the object initializer.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.Localization;

public sealed class LocalizationLanguageChanged : IBaseEvent
{
    public required string LocalizationCulture { get; set; }
    public required string LanguageCode { get; set; }
}
