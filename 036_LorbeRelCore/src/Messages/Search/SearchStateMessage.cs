/*
 * Reports whether the search UI is currently open or closed.
 */
namespace LorbeRel.Core.Messages.Search
{
    public struct SearchStateMessage
    {
        public SearchStateMessage(bool searchOpen)
        {
            SearchOpen = searchOpen;
        }

        public bool SearchOpen { get; }
    }
}
