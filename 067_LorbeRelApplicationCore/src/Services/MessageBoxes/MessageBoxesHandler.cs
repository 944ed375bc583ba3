/*
 * Shows dialogs by publishing a ShowDialogMessage on the UI thread and reading its Accepted value
 * after the publish completes. The UI-side handler is therefore expected to fill in Accepted
 * before the publish finishes. The public methods differ only in which button texts they pass,
 * with an empty string for unused buttons. Some methods return the raw nullable answer, while
 * others collapse it to a bool with a caller-supplied default.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.MessageBoxes;

namespace LorbeRel.Application.Core.Services.MessageBoxes
{
    public class MessageBoxesHandler : IMessageBoxesHandler
    {
        private readonly IEventFacade _eventFacade;

        public MessageBoxesHandler(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task<bool?> ShowYesNoCancelDialog(string title, string message, string yesButtonText,
            string noButtonText, string cancelButtonText)
        {
            // Yes/no/cancel dialogs always pass true in the size position, so they are always
            // large.
            return await ShowDialog(new ShowDialogMessage(title, message, yesButtonText, noButtonText, cancelButtonText,
                true));
        }

        public async Task<bool> ShowYesNoDialog(string title, string message, string yesButtonText,
            string noButtonText, bool isLarge = false, bool defaultValue = false)
        {
            // A null Accepted (no answer) becomes defaultValue: null with defaultValue false
            // returns false.
            return (await ShowDialog(new ShowDialogMessage(title, message, yesButtonText, noButtonText, string.Empty,
                isLarge))).GetValueOrDefault(defaultValue);
        }

        public async Task<bool?> ShowYesCancelDialog(string title, string message, string yesButtonText,
            string cancelButtonText, bool isLarge = false)
        {
            // The nullable answer is returned unchanged, so callers can tell a cancel from a yes.
            return await ShowDialog(new ShowDialogMessage(title, message, yesButtonText, string.Empty, cancelButtonText,
                isLarge));
        }

        public async Task<bool> ShowOkDialog(string title, string message, string okButtonText, bool isLarge = false,
            bool defaultValue = false)
        {
            // Only the OK text is set; as with yes/no, a missing answer falls back to
            // defaultValue.
            return (await ShowDialog(new ShowDialogMessage(title, message, okButtonText, string.Empty, string.Empty,
                isLarge))).GetValueOrDefault(defaultValue);
        }

        private async Task<bool?> ShowDialog(ShowDialogMessage dialogMessage)
        {
            await _eventFacade.PublishOnUIThreadAsync(dialogMessage);
            // Read only after the awaited publish, which is the only point where the UI handler's
            // answer is available.
            return dialogMessage.Accepted;
        }
    }
}
