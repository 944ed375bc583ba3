/*
 * Turns Meshnet failures into OK dialogs for the user. ValidateIfSuccess converts a return status
 * into a bool and can show an error dialog whose texts come from the error type, and the
 * Caliburn.Micro handler shows an exit-node dialog for connection errors.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.MeshNet.ErrorInformer
{
    public class MeshnetErrorInformer : IMeshnetErrorInformer, IHandle<ConnectionErrorMessage>
    {
        private readonly IMessageBoxesHandler _messageBoxesHandler;

        public MeshnetErrorInformer(
            IMessageBoxesHandler messageBoxesHandler)
        {
            _messageBoxesHandler = messageBoxesHandler;
        }

        public bool ValidateIfSuccess(MeshnetReturnStatus returnStatus, MeshnetErrorType errorType, bool shouldShowMessageBox = true)
        {
            // Every status other than Failed counts as success.
            if (returnStatus != MeshnetReturnStatus.Failed)
            {
                return true;
            }

            if (!shouldShowMessageBox)
            {
                return false;
            }

            var messageTitle = errorType.GetTranslation(MeshnetErrorTranslationType.Title);
            var message = errorType.GetTranslation(MeshnetErrorTranslationType.Message);
            var okText = errorType.GetTranslation(MeshnetErrorTranslationType.OkText);

            // The dialog is not awaited, so false is returned while it may still be open.
            _messageBoxesHandler.ShowOkDialog(messageTitle, message, okText);

            return false;
        }

        public async Task HandleAsync(ConnectionErrorMessage message, CancellationToken cancellationToken)
        {
            // Connection errors that are not exit-node errors are ignored.
            if (message.IsExitNode)
            {
                _messageBoxesHandler.ShowOkDialog(TranslationKeys.ExitNodeErrorTitle.GetValue(), TranslationKeys.ExitNodeErrorMessage.GetValue(), TranslationKeys.DialogOkButton.GetValue());
            }

            await Task.CompletedTask;
        }
    }
}
