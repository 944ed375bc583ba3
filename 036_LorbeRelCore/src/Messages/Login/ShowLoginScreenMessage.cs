/*
 * Asks for the login screen with an error message and header to display; both strings stay
 * settable after construction.
 */
namespace LorbeRel.Core.Messages.Login
{
    public struct ShowLoginScreenMessage
    {
        public ShowLoginScreenMessage(string errorMessage, string errorHeader)
        {
            ErrorMessage = errorMessage;
            ErrorHeader = errorHeader;
        }

        public string ErrorMessage { get; set; }

        public string ErrorHeader { get; set; }
    }
}
