/*
 * Publishes shell events either awaited through the returned task, or fire-and-forget with nothing
 * to observe.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IShellEventFacade
{
    Task Publish<T>(T message, CancellationToken ct = default)
        where T : IShellEvent;

    void PublishAndForget<T>(T message, CancellationToken ct = default)
        where T : IShellEvent;
}
