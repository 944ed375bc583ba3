/*
 * Carries a new header title string, fixed at construction.
 */
namespace LorbeRel.Core.Messages.Header
{
    public sealed class SetHeaderTitleMessage
    {
        public SetHeaderTitleMessage(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
