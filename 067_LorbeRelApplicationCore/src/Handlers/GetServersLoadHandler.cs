/*
 * Handles a GetServersLoadEvent by fetching server loads through ServersLoadsUpdateService, then
 * raising the same UpdateServersEvent the server-list handler uses. The loads are not forwarded
 * with the event.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Handlers;

namespace LorbeRel.Application.Core.Handlers;

public class GetServersLoadHandler : IHandleMessage<GetServersLoadEvent>
{
    private readonly ServersLoadsUpdateService _updateServersLoadsService;
    private readonly IMessagingBus _messagingBus;

    public GetServersLoadHandler(ServersLoadsUpdateService updateServersLoadsService, IMessagingBus messagingBus)
    {
        _updateServersLoadsService = updateServersLoadsService;
        _messagingBus = messagingBus;
    }

    public async Task Handle(GetServersLoadEvent message)
    {
        var servers = await _updateServersLoadsService.GetServersLoad();
        // Null loads throw NotificationActionNotHandledException before any event is raised.
        if (servers is null)
        {
            throw new NotificationActionNotHandledException();
        }

        _messagingBus.RaiseEvent(new UpdateServersEvent());
    }
}
