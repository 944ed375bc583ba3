/*
 * Controls the invitation footer error: ShowError says whether to display it, and Title and Body
 * give its text. The flag comes first in the constructor.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetInvitationFooterErrorMessage
    {
        public MeshnetInvitationFooterErrorMessage(bool showError, string title, string body)
        {
            Title = title;
            Body = body;
            ShowError = showError;
        }

        public string Title { get; }

        public string Body { get; }

        public bool ShowError { get; }
    }
}
