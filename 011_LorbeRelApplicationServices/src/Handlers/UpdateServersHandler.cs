/*
 * Handles an UpdateServersRequested event by publishing UpdateServers and then UpdateRecentServers
 * through the event facade.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Handlers;

namespace LorbeRel.Application.Services.Handlers;

public class UpdateServersHandler : IEventHandler<UpdateServersRequested>
{
    private readonly IEventFacade _eventFacade;

    public UpdateServersHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task Handle(UpdateServersRequested notification, CancellationToken cancellationToken)
    {
        await _eventFacade.PublishAsync(new UpdateServers(), cancellationToken);
        // Runs only after the first publish completes, so recent servers are requested second, and
        // both receive the same cancellation token.
        await _eventFacade.PublishAsync(new UpdateRecentServers(), cancellationToken);
    }
}
