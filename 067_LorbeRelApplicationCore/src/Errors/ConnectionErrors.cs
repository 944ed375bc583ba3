/*
 * Receives VpnManagerErrorOccurred both as an event-facade handler and as a MediatR notification.
 * It turns the error into a ConnectionErrorMessage built from the error text, the error type and
 * the server's exit-node flag, then publishes that message on the UI thread.
 */
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Connection;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Errors
{
    public class ConnectionErrors : IEventHandler<VpnManagerErrorOccurred>, INotificationHandler<VpnManagerErrorOccurred>
    {
        private readonly IEventFacade _eventFacade;

        public ConnectionErrors(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken token)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ConnectionErrorMessage(notification.ErrorMessage, notification.Error, notification.ServerDescription.ServerConnectRelatedInfo.IsExitNode));
        }
    }
}
