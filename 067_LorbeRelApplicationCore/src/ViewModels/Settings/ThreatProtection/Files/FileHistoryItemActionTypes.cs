/*
 * Outcomes of actions taken on a scanned file, each shown through a translation key.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files;

public enum FileHistoryItemActionTypes
{
    [TranslatedDescription("ThreatProtectionFileProtection_UnknownStatus")]
    UnknownAction = -1,
    /// <summary>
    /// Kept is the only member with no translation key.
    /// </summary>
    Kept = 0,
    [TranslatedDescription("ThreatProtectionFilesAction_Deleted")]
    Deleted = 1,
    [TranslatedDescription("ThreatProtectionFilesAction_FailedToDelete")]
    FailedToDelete = 2,
    [TranslatedDescription("ThreatProtectionFilesAction_Canceled")]
    Canceled = 3
}
