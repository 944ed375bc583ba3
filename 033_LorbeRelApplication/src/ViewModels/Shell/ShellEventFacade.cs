/*
 * Publishes shell events over the in-process event facade. Each message is first mapped to a
 * contract event by `ShellEventMapper`. It is then published either as an awaitable task or
 * fire-and-forget, with the caller's cancellation token passed through.
 */
namespace LorbeRel.Application.ViewModels.Shell;

using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;

internal class ShellEventFacade(IEventFacade eventFacade) : IShellEventFacade
{
    private readonly IEventFacade _eventFacade = eventFacade;

    public Task Publish<T>(T message, CancellationToken ct = default)
        where T : IShellEvent
    {
        var contractEvent = Mappers.ShellEventMapper.MapToShellEvent(message);
        return _eventFacade.PublishAsync(contractEvent, ct);
    }

    public void PublishAndForget<T>(T message, CancellationToken ct = default)
        where T : IShellEvent
    {
        var contractEvent = Mappers.ShellEventMapper.MapToShellEvent(message);
        // Nothing is returned, so the caller cannot observe completion or failure of this publish.
        _eventFacade.PublishAndForget(contractEvent, ct);
    }
}
