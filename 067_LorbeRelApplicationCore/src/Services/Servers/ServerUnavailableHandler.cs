/*
 * Handles an unreachable server by asking the user whether to reconnect, and handles the tray's
 * reconnect request. Both paths end in a reconnection to the previous server. Events are published
 * around the dialog and before reconnecting, and their tasks go to SafeIgnore instead of being
 * awaited.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class ServerUnavailableHandler : IServerUnavailableHandler, IEventHandler<ReconnectToPreviousServerRequested>
    {
        private readonly IMessageBoxesHandler _messageBoxes;
        private readonly IReconnectionManager _reconnectionManager;
        private readonly IEventFacade _eventFacade;

        public ServerUnavailableHandler(
            IMessageBoxesHandler messageBoxes,
            IReconnectionManager reconnectionManager,
            IEventFacade eventFacade)
        {
            _messageBoxes = messageBoxes;
            _reconnectionManager = reconnectionManager;
            _eventFacade = eventFacade;
        }

        public async Task SuggestReconnect()
        {
            var result = await _messageBoxes.ShowYesNoDialog(
                TranslationKeys.CouldNotConnect_CantReachServer.GetValue(),
                TranslationKeys.ReconnectInstead.GetValue(),
                TranslationKeys.Yes.GetValue(),
                TranslationKeys.No.GetValue(),
                true,
                false);

            // Sent after the dialog closes, whatever the answer, and followed by a
            // ChangeServerProceeded event that carries the choice. Only a yes leads to a
            // reconnect, which is labelled as coming from the popup.
            _eventFacade.Publish(new ChangeServerShown(ChangeServerNotificationOrigin.Error)).SafeIgnore();
            if (result)
            {
                _eventFacade.Publish(new ChangeServerProceeded(ChangeServerNotificationOrigin.Error, true)).SafeIgnore();
                await Reconnect("reconnect_popup");
            }
            else
            {
                _eventFacade.Publish(new ChangeServerProceeded(ChangeServerNotificationOrigin.Error, false)).SafeIgnore();
            }
        }

        /// <summary>
        /// Tray requests skip the dialog and reconnect directly.
        /// </summary>
        public async Task Handle(ReconnectToPreviousServerRequested notification,
            CancellationToken cancellationToken)
        {
            await Reconnect("reconnect_tray");
        }

        /// <summary>
        /// Publishes a UI click event tagged with the caller's name, either 'reconnect_popup' or
        /// 'reconnect_tray', before awaiting the reconnection manager. The event is therefore
        /// issued even if reconnecting then fails.
        /// </summary>
        private async Task Reconnect(string parentName)
        {
            _eventFacade.Publish(
                    new UiConnectionClicked(parentName,
                        "connect_to_fastest"))
                .SafeIgnore();
            await _reconnectionManager.ReconnectToPreviousServer();
        }
    }
}
