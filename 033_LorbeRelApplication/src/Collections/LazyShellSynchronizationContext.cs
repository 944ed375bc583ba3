/*
 * Forwards Send and Post to a context chosen again on each call, so work reaches the shell context
 * once one exists; copying returns the one shared instance.
 */
namespace LorbeRel.Application.Collections;

using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using System.Threading;

internal sealed class LazyShellSynchronizationContext : SynchronizationContext
{
    public static readonly LazyShellSynchronizationContext Instance = new();

    private LazyShellSynchronizationContext()
    {
    }

    public override void Send(SendOrPostCallback d, object? state) => Resolve().Send(d, state);

    public override void Post(SendOrPostCallback d, object? state) => Resolve().Post(d, state);

    public override SynchronizationContext CreateCopy() => this;

    /// <summary>
    /// Falls back to a plain context when none is set, or when the current one is this wrapper,
    /// because forwarding to itself would loop.
    /// </summary>
    internal static SynchronizationContext Resolve()
    {
        var context = ShellSynchronizationContext.Current ?? Current;

        return context is null or LazyShellSynchronizationContext
            ? new SynchronizationContext()
            : context;
    }
}
