using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Startup;

/// <summary>
/// Lets a startup handler wait until another part releases the same id.
/// </summary>
public interface IHandlerCompletionWaiter
{
    Task Wait(Guid id, CancellationToken ct);

    void Release(Guid id);
}
