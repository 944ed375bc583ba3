/*
 * Holds the translation keys for an error header and body. Both are set once in the constructor
 * and never change.
 */
using Caliburn.Micro;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.ReferAFriend.Models;

public class ReferAFriendErrorMessage : PropertyChangedBase
{
    public TranslationKeys Header { get; }
    public TranslationKeys Body { get; }

    public ReferAFriendErrorMessage(TranslationKeys header, TranslationKeys body)
    {
        Header = header;
        Body = body;
    }
}
