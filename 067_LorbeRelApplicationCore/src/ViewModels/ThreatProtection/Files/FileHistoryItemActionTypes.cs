/*
 * File history actions, with UnknownAction at -1 and Kept at 0. Members tagged with TranslationKey
 * get translated labels, while Kept has no tag and shows as "Kept" through GetTranslation.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files
{
    public enum FileHistoryItemActionTypes
    {
        [TranslationKey(TranslationKeys.Unknown)]
        UnknownAction = -1,

        Kept,

        [TranslationKey(TranslationKeys.Deleted)]
        Deleted,

        [TranslationKey(TranslationKeys.FailedToDelete)]
        FailedToDelete,

        [TranslationKey(TranslationKeys.Cancelled)]
        Canceled,
    }
}
