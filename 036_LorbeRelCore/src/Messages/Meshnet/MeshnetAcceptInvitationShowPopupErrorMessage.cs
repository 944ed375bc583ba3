/*
 * Carries the title, body and button text for an error popup shown when accepting a Meshnet
 * invitation fails; all three are fixed at construction.
 */
namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetAcceptInvitationShowPopupErrorMessage
    {
        public MeshnetAcceptInvitationShowPopupErrorMessage(string title, string body, string buttonText)
        {
            Title = title;
            Body = body;
            ButtonText = buttonText;
        }

        public string Title { get; }

        public string Body { get; }

        public string ButtonText { get; }
    }
}
