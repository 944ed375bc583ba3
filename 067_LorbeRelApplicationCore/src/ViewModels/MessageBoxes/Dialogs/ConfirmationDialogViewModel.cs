/*
 * Data for a general confirmation dialog: title, message, up to three button captions and a size
 * flag. Which caption the user picked comes back through the base class's Result as true, false or
 * null.
 */
namespace LorbeRel.Application.Core.ViewModels.MessageBoxes.Dialogs
{
    public class ConfirmationDialogViewModel : BaseMessageBoxViewModel
    {
        public ConfirmationDialogViewModel(string title,
                                           string message,
                                           string primaryButtonText,
                                           string secondaryButtonText,
                                           string tertiaryButtonText,
                                           bool isLarge)
        {
            Title = title;
            Message = message;
            PrimaryButtonText = primaryButtonText;
            SecondaryButtonText = secondaryButtonText;
            TertiaryButtonText = tertiaryButtonText;
            // IsLarge is stored only for the view to choose a larger layout; this class does not
            // use it.
            IsLarge = isLarge;
        }

        public string Title { get; }

        public string Message { get; }
        
        public string PrimaryButtonText { get; }

        public string SecondaryButtonText { get; }

        public string TertiaryButtonText { get; }

        /// <summary>
        /// Fixed at construction, like every property here, so the dialog never changes after it is
        /// created.
        /// </summary>
        public bool IsLarge { get; }
    }
}
