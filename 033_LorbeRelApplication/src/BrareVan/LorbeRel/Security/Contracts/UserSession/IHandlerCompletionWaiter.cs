using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession;

/// <summary>
/// Lets a startup handler wait until another part releases it.
/// </summary>
public interface IHandlerCompletionWaiter
{
    Task Wait(Guid waitId, CancellationToken cancellationToken);

    void Release(Guid waitId);
}
