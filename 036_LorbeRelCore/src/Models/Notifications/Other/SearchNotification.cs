namespace LorbeRel.Core.Models.Notifications.Other
{
    /// <summary>
    /// Sealed Event carrying a search word string that is fixed at construction.
    /// </summary>
    public sealed class SearchNotification : Event
    {
        public string SearchWord { get; }

        public SearchNotification(string searchWord)
        {
            SearchWord = searchWord;
        }
    }
}
