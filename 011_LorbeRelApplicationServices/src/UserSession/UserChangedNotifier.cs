/*
 * Relays each user change by publishing a UserStatusChanged message through the injected event
 * facade.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.Services.UserSession;

#nullable enable
public class UserChangedNotifier : IOnUserChange, IAppEvent
{
    private readonly IEventFacade _eventFacade;

    public UserChangedNotifier(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public Task OnUserChanged(User? user, CancellationToken cancellationToken)
    {
        // A null user is passed into the message as is; the publish task is returned without
        // awaiting, so its completion and any failure reach the caller.
        return _eventFacade.Publish(new UserStatusChanged(user), cancellationToken);
    }
}
#nullable disable
