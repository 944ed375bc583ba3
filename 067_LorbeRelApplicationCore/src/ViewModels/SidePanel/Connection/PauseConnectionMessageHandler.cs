/*
 * Turns each PauseConnectionMessage, such as the one PauseConnectionViewModel publishes, into an
 * awaited call to IUiVpnConnection.Pause with the message's duration and reconnect flag.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Status;

namespace LorbeRel.Application.Core.ViewModels.SidePanel.Connection
{
    public class PauseConnectionMessageHandler : Caliburn.Micro.IHandle<PauseConnectionMessage>
    {
        private readonly IUiVpnConnection _uiVpnConnection;

        public PauseConnectionMessageHandler(IUiVpnConnection uiVpnConnection)
        {
            _uiVpnConnection = uiVpnConnection;
        }

        public async Task HandleAsync(PauseConnectionMessage message, CancellationToken cancellationToken)
        {
            await _uiVpnConnection.Pause(message.Duration, message.ReconnectPause);
        }
    }
}
