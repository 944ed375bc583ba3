/*
 * Scan outcome of a file in history, with every member tagged with a translation key.
 * UnknownStatus is -1, so CouldNotScan takes the value 0.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files
{
    public enum FileHistoryItemStatusTypes
    {
        [TranslationKey(TranslationKeys.Unknown)]
        UnknownStatus = -1,

        [TranslationKey(TranslationKeys.CouldNotBeScanned)]
        CouldNotScan,

        [TranslationKey(TranslationKeys.Clean)]
        Clean,

        [TranslationKey(TranslationKeys.MalwareBlocked)]
        Malware,

        [TranslationKey(TranslationKeys.UnknownButSafe)]
        UnknownButSafe
    }
}
