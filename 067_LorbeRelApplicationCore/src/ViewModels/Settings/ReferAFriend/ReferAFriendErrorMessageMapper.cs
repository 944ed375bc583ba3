/*
 * Maps numeric refer-a-friend error codes to a translated title and content pair held in a static
 * dictionary. Two known codes get specific messages, and any code not in the dictionary falls back
 * to the default message.
 */
using System.Collections.Generic;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend.Models;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend
{
    public static class ReferAFriendErrorMessageMapper
    {
        /// <summary>
        /// Built once, when the static field is initialized; the entry under -1 is the default
        /// pair, so GetErrorMessage(-1) returns this stored instance rather than a new one.
        /// </summary>
        private static readonly Dictionary<int, ReferAFriendErrorMessage> MessageDict =
            new Dictionary<int, ReferAFriendErrorMessage>
            {
                {
                    908208, new ReferAFriendErrorMessage(TranslationKeys.ReferAFriend_ErrorMessageTitle_AccountNotEligible.GetValue(),
                        TranslationKeys.ReferAFriend_ErrorMessageContent_AccountNotEligible.GetValue())
                },
                {
                    908213, new ReferAFriendErrorMessage(TranslationKeys.ReferAFriend_ErrorMessageTitle_UserHasAlreadyBeenReferred.GetValue(),
                        TranslationKeys.ReferAFriend_ErrorMessageContent_UserHasAlreadyBeenReferred.GetValue())
                },
                {
                    -1,
                    new ReferAFriendErrorMessage(TranslationKeys.ReferAFriend_ErrorMessageTitle_Default.GetValue(),
                        TranslationKeys.ReferAFriend_ErrorMessageContent_Default.GetValue())
                }
            };

        public static ReferAFriendErrorMessage GetErrorMessage(int errorCode)
        {
            try
            {
                // An unknown code such as 12345 makes the indexer throw KeyNotFoundException,
                // which the catch turns into the default message.
                return MessageDict[errorCode];
            }
            catch (System.Exception)
            {
                // The fallback builds a new default message on each call instead of reusing the -1
                // entry.
                return new ReferAFriendErrorMessage(TranslationKeys.ReferAFriend_ErrorMessageTitle_Default.GetValue(),
                    TranslationKeys.ReferAFriend_ErrorMessageContent_Default.GetValue());
            }
        }
    }
}
