/*
 * Immutable message describing a found update: its title, its description and the path of its
 * file, all set only through the constructor.
 */
namespace LorbeRel.Core.Messages.Updates
{
    public sealed class FoundUpdateMessage
    {
        public string UpdateTitle { get; }
        public string UpdateDescription { get; }
        public string UpdateFilePath { get; }

        public FoundUpdateMessage(string updateTitle, string updateDescription, string updateFilePath)
        {
            UpdateTitle = updateTitle;
            UpdateDescription = updateDescription;
            UpdateFilePath = updateFilePath;
        }
    }
}
