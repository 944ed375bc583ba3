/*
 * Holds the header and body text of an error shown on the refer-a-friend page. Both properties are
 * get-only, so no change notifications are ever raised.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend.Models
{
    public class ReferAFriendErrorMessage : PropertyChangedBase
    {
        public string Header { get; }
        public string Body { get; }

        public ReferAFriendErrorMessage(string header, string body)
        {
            Header = header;
            Body = body;
        }
    }
}
