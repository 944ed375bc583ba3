/*
 * Requests a generic dialog with title, message and up to three button labels, and carries the
 * user's choice back through the mutable Accepted property of this reference-type instance.
 */
namespace LorbeRel.Core.Messages.MessageBoxes
{
    public class ShowDialogMessage
    {
        public ShowDialogMessage(string title, string message, string primaryButtonText, string secondaryButtonText,
            string tertiaryButtonText = "", bool isLarge = false)
        {
            Title = title;
            Message = message;
            PrimaryButtonText = primaryButtonText;
            SecondaryButtonText = secondaryButtonText;
            TertiaryButtonText = tertiaryButtonText;
            IsLarge = isLarge;

            // Starts null so an unanswered dialog stays distinct from an explicit true or false.
            Accepted = null;
        }

        public string Title { get; }
        public string Message { get; }
        public string PrimaryButtonText { get; }
        public string SecondaryButtonText { get; }
        public string TertiaryButtonText { get; }
        public bool IsLarge { get; }
        public bool? Accepted { get; set; }
    }
}
