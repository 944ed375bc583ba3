/*
 * Handles a GetServersEvent by asking ServersUpdateService for the server list and, once a list
 * comes back, raising UpdateServersEvent on the messaging bus. The fetched list is not forwarded
 * with the event.
 */
using LorbeRel.Application.Services.Servers;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Handlers;

namespace LorbeRel.Application.Core.Handlers;

public class GetServersHandler : IHandleMessage<GetServersEvent>
{
    private readonly IMessagingBus _messagingBus;
    private readonly ServersUpdateService _serversUpdateService;
    public GetServersHandler(ServersUpdateService serversUpdateService, IMessagingBus messagingBus)
    {
        _serversUpdateService = serversUpdateService;
        _messagingBus = messagingBus;
    }

    public async Task Handle(GetServersEvent message)
    {
        var servers = await _serversUpdateService.GetServers();
        // A null result throws NotificationActionNotHandledException, so no UpdateServersEvent is
        // raised for it.
        if (servers is null)
        {
            throw new NotificationActionNotHandledException();
        }

        _messagingBus.RaiseEvent(new UpdateServersEvent());
    }
}
