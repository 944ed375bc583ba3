/*
 * Carries a title and body for an error shown in the Meshnet footer, both immutable.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetFooterErrorMessage
    {
        public MeshnetFooterErrorMessage(string title, string body)
        {
            Title = title;
            Body = body;
        }

        public string Title { get; }

        public string Body { get; }
    }
}
