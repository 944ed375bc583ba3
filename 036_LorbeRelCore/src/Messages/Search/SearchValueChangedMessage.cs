/*
 * Carries the new search text after the search value changes.
 */
namespace LorbeRel.Core.Messages.Search
{
    public struct SearchValueChangedMessage
    {
        public SearchValueChangedMessage(string searchValue)
        {
            SearchValue = searchValue;
        }

        public string SearchValue { get; }
    }
}
