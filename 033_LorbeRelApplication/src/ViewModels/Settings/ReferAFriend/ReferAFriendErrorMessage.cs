/*
 * Pairs the header and body translation keys of a refer-a-friend error message.
 */
using Caliburn.Micro;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.ReferAFriend
{
    public class ReferAFriendErrorMessage : PropertyChangedBase
    {
        public ReferAFriendErrorMessage(TranslationKeys header, TranslationKeys body)
        {
            Header = header;
            Body = body;
        }

        public TranslationKeys Header { get; }

        public TranslationKeys Body { get; }
    }
}
