/*
 * Scan results for a file in history, each mapped to a translated label.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files;

public enum FileHistoryItemStatusTypes
{
    [TranslatedDescription("ThreatProtectionFileProtection_UnknownStatus")]
    UnknownStatus = -1,
    [TranslatedDescription("ThreatProtectionFilesStatus_CouldNotScan")]
    CouldNotScan = 0,
    /// <summary>
    /// Clean, Malware and UnknownButSafe take the implicit values 1, 2 and 3; Clean's translation
    /// key says Safe.
    /// </summary>
    [TranslatedDescription("ThreatProtectionFilesStatus_Safe")]
    Clean,
    [TranslatedDescription("ThreatProtectionFilesStatus_MalwareDetected")]
    Malware,
    [TranslatedDescription("ThreatProtectionFilesStatus_UnknownButSafe")]
    UnknownButSafe,
}
