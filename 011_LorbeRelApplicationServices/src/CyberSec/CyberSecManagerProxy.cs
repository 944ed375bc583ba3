/*
 * Exposes the cyber-security manager over a pub/sub pipe. The constructor registers a handler for
 * state-change requests and a query handler for the current state, and Dispose removes both
 * registrations.
 */
using System;
using System.Threading.Tasks;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Interfaces.CyberSec;

namespace LorbeRel.Application.Services.CyberSec;

public class CyberSecManagerProxy : IDisposable
{
    private readonly IEventTarget _eventTarget;
    private readonly IQueryTarget _queryTarget;
    private readonly ICyberSecManager _cyberSecManager;
    
    public CyberSecManagerProxy(IEventTarget eventTarget, IQueryTarget queryTarget, ICyberSecManager cyberSecManager)
    {
        _eventTarget = eventTarget;
        _queryTarget = queryTarget;
        _cyberSecManager = cyberSecManager;
        _eventTarget.Subscribe<CyberSecStateChangeRequested>(Handle);
        _queryTarget.Add<GetCyberSecState, bool>(Handle);
    }

    /// <summary>
    /// Answers the state query from IsEnabled, wrapped in an already completed task.
    /// </summary>
    private Task<bool> Handle(GetCyberSecState c, System.Threading.CancellationToken cancellationToken)
    {
        return Task.FromResult(_cyberSecManager.IsEnabled);
    }
    
    /// <summary>
    /// A request with Enable false calls TryDisable and any other request calls TryEnable; the
    /// returned task is handed back to the subscription.
    /// </summary>
    private Task Handle(CyberSecStateChangeRequested message)
    {
        if (!message.Enable)
        {
            return _cyberSecManager.TryDisable();
        }

        return _cyberSecManager.TryEnable();
    }

    public void Dispose()
    {
        _eventTarget.Unsubscribe<CyberSecStateChangeRequested>(Handle);
        _queryTarget.Remove<GetCyberSecState, bool>();
    }
}
