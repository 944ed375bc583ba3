/*
 * Shows an OK dialog when auto-connect has been disabled, using translated headline, subheadline
 * and closing texts.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Messages.AutoConnect
{
    public class AutoConnectMessagesHandler : IHandle<AutoConnectDisabledMessage>
    {
        private readonly IMessageBoxesHandler _messageBoxHandler;

        public AutoConnectMessagesHandler(IMessageBoxesHandler messageBoxHandler)
        {
            _messageBoxHandler = messageBoxHandler;
        }

        public async Task HandleAsync(AutoConnectDisabledMessage message, CancellationToken cancellationToken)
        {
            _messageBoxHandler.ShowOkDialog(
                TranslationKeys.AppMessageAutoConnectDisableHeadline.GetValue(),
                TranslationKeys.AppMessageAutoConnectDisableSubHeadline.GetValue(),
                TranslationKeys.AppMessageTrustedNetworkOutdatedClose.GetValue());
            
            // Awaiting a completed task only satisfies the async signature; the method runs
            // synchronously to the end.
            await Task.CompletedTask;
        }
    }
}
