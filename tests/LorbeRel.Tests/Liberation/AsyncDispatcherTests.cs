/*
 * Queues three jobs and one failing job on a dispatcher that starts at once. It checks the run
 * order, that a single worker thread ran them, and that the failure surfaces only through its own
 * task. It also checks that a stopped dispatcher rejects new work with InvalidOperationException.
 */
using global::Liberation.Vpn.Telio.Management;

namespace LorbeRel.Tests.Liberation;

public class AsyncDispatcherTests
{
    [Fact]
    public async Task JobsRunInOrderOnOneThreadAndAStoppedDispatcherRefusesWork()
    {
        var dispatcher = new AsyncDispatcher("test", startImmediately: true);
        var runs = new List<(int Job, int Thread)>();

        var jobs = Enumerable.Range(1, 3)
            .Select(i => dispatcher.InvokeAsync(() => runs.Add((i, Environment.CurrentManagedThreadId))))
            .ToArray();
        // This job's exception stays in its task and is awaited only after the three jobs queued
        // before it have finished.
        var failing = dispatcher.InvokeAsync(new Func<int>(() => throw new InvalidDataException()));
        await Task.WhenAll(jobs);

        Assert.Equal(new[] { 1, 2, 3 }, runs.Select(r => r.Job));
        Assert.Single(runs.Select(r => r.Thread).Distinct());
        await Assert.ThrowsAsync<InvalidDataException>(() => failing);

        await Task.Run(dispatcher.Stop);
        await Assert.ThrowsAsync<InvalidOperationException>(() => dispatcher.InvokeAsync(() => { }));
    }
}
