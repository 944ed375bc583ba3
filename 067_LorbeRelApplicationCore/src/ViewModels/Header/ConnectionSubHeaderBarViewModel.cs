/*
 * Abstract base for the header strip that shows VPN connection status as three bound strings: a
 * message, a bubble color and a label color. Each status change event is mapped by state onto one
 * of the private Show methods, and the last state mapped is kept in a field. A connection error
 * replaces the display for three seconds and then restores the disconnected look only if that
 * field says Disconnected. Subclasses can change the connected and error texts through the virtual
 * formatting methods.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Header
{
    public abstract class ConnectionSubHeaderBarViewModel : Screen,
                                                            IHandle<ConnectionErrorMessage>,
                                                            IEventHandler<VpnConnectionStatusChanged>
    {
        private string _stateMessage;
        private string _stateBubbleColor;
        private string _labelForeground;
        /// <summary>
        /// Holds the last state passed to ShowVpnStatus, and only the error handler reads it, to
        /// decide whether to restore the disconnected display.
        /// </summary>
        private VpnState _currentState = VpnState.Disconnected;

        protected ConnectionSubHeaderBarViewModel()
        {
            // The strip starts in the disconnected look, which matches the initial field value.
            ShowDisconnected();
        }

        public string StateMessage
        {
            get => _stateMessage;
            set => Set(ref _stateMessage, value);
        }

        public string StateBubbleColor
        {
            get => _stateBubbleColor;
            set => Set(ref _stateBubbleColor, value);
        }

        public string LabelForeground
        {
            get => _labelForeground;
            set => Set(ref _labelForeground, value);
        }

        [Obsolete]
        public virtual void ShowVpnStatus(ServerDescription server, VpnState state)
        {
            // Disconnected and Failed share one look. Connecting and Connected need a server for
            // its name, while FindingServer does not.
            switch (state)
            {
                case VpnState.Disconnected:
                case VpnState.Failed:
                    ShowDisconnected();
                    break;
                case VpnState.Connecting:
                    ShowConnecting(server);
                    break;
                case VpnState.FindingServer:
                    ShowFindingServer();
                    break;
                case VpnState.Connected:
                    ShowConnected(server);
                    break;
                default:
                    // Any other state throws before the field below is updated, so the previous
                    // state is kept.
                    throw new NotSupportedException();
            }

            // The state is stored after the display changes, so Failed is recorded as Failed even
            // though it looks disconnected.
            _currentState = state;
        }

        public async Task Handle(VpnConnectionStatusChanged notification, CancellationToken token)
        {
            ShowVpnStatus(notification.ServerDescription, notification.State);
        }

        public async Task HandleAsync(ConnectionErrorMessage message, CancellationToken cancellationToken)
        {
            ShowError(message.UserMessage);
            // A cancelled token ends the wait with an exception and skips the restore below.
            await Task.Delay(3000, cancellationToken);
            // If the state is Failed or anything other than Disconnected, the error text stays
            // until the next status change.
            if (_currentState == VpnState.Disconnected)
            {
                ShowDisconnected();
            }
        }

        [Obsolete]
        protected virtual string GetConnectedStateMessage(ServerDescription server)
        {
            // Formats the translated connected text with the server name taken from the server's
            // connect info.
            return string.Format(Translations.YouAreConnectedToServerText, server.ServerConnectRelatedInfo.Name);
        }

        [Obsolete]
        protected virtual string GetErrorMessage(string errorMessage)
        {
            return errorMessage;
        }

        private void ShowDisconnected()
        {
            LabelForeground = "#8ba6bd";
            StateBubbleColor = "#e65757";
            StateMessage = Translations.YouAreNotConnectedText;
        }

        private void ShowConnected(ServerDescription server)
        {
            LabelForeground = "#8ba6bd";
            StateBubbleColor = "#73ba10";
            StateMessage = GetConnectedStateMessage(server);
        }

        private void ShowConnecting(ServerDescription server)
        {
            LabelForeground = "#8ba6bd";
            StateBubbleColor = "#e6d057";
            StateMessage = string.Format(Translations.ConnectingToServerText, server.ServerConnectRelatedInfo.Name);
        }

        private void ShowFindingServer()
        {
            LabelForeground = "#8ba6bd";
            StateBubbleColor = "#e6d057";
            StateMessage = Translations.FindingBestServerText;
        }

        private void ShowError(string errorMessage)
        {
            LabelForeground = "#8ba6bd";
            StateBubbleColor = "#e65757";
            StateMessage = GetErrorMessage(errorMessage);
        }
    }
}
