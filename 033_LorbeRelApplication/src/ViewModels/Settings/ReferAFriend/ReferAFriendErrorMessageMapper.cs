/*
 * Maps a refer-a-friend error code to the translation keys for its message.
 */
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.ReferAFriend
{
    public static class ReferAFriendErrorMessageMapper
    {
        /// <summary>
        /// Three codes have their own entries. Every other code, such as 0 (the view model's
        /// default), resolves to the same no-service keys as -1.
        /// </summary>
        public static ReferAFriendErrorMessage GetErrorMessage(int errorCode) => errorCode switch
        {
            -1 => new ReferAFriendErrorMessage(TranslationKeys.ReferAFriendNoServiceTitle, TranslationKeys.ReferAFriendNoServiceAction),
            908208 => new ReferAFriendErrorMessage(TranslationKeys.ReferAFriendInvalidSubscriptionTitle, TranslationKeys.ReferAFriendInvalidSubscriptionAction),
            908213 => new ReferAFriendErrorMessage(TranslationKeys.ReferAFriendErrorCode908213Title, TranslationKeys.ReferAFriendErrorCode908213Action),
            _ => new ReferAFriendErrorMessage(TranslationKeys.ReferAFriendNoServiceTitle, TranslationKeys.ReferAFriendNoServiceAction)
        };
    }
}
