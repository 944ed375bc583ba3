/*
 * Two record UI events, one holding a search-open flag and one a search string; as records,
 * instances with equal values compare equal.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Search;

public record SearchState : IUiEvent
{
    public SearchState(bool searchOpen)
    {
        SearchOpen = searchOpen;
    }

    public bool SearchOpen { get; }
}

public record SearchValueChanged : IUiEvent
{
    public SearchValueChanged(string searchValue)
    {
        SearchValue = searchValue;
    }

    public string SearchValue { get; }
}
