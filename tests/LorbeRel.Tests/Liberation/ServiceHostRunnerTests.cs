/*
 * Drives ServiceHostRunner with a console argument and a console runner whose wait-for-exit
 * returns at once, so the hosted service is started and then stopped within the test. The runner
 * records which service name it would have waited on. The hosted object logs the start and stop
 * callbacks it receives.
 */
using Liberation.ServiceProcess;
using Liberation.ServiceProcess.Internal.Host;

namespace LorbeRel.Tests.Liberation;

public class ServiceHostRunnerTests
{
    private sealed class NoWaitConsoleRunner() : ConsoleApplicationRunner(new HostApplicationFactory())
    {
        public string? WaitedFor;
        /// <summary>
        /// Records the name instead of blocking, so Run can go on to stop the service.
        /// </summary>
        protected override void WaitForExit(string serviceName) => WaitedFor = serviceName;
    }

    private sealed class HostedService
    {
        public readonly List<string> Calls = new();
    }

    [Fact]
    public void CommandLineWithoutSwitchRunsTheHostInConsoleModeFromStartToStop()
    {
        var console = new NoWaitConsoleRunner();
        var service = new HostedService();

        ServiceHostRunner.Run(new[] { "-console" }, host =>
        {
            host.ServiceName("lorberel-service");
            host.DisplayName("LorbeRel Service");
            host.Description("The client's service");
            host.EnableConsoleMode();
            host.Service<HostedService>(s =>
            {
                // The same instance is always handed out, so the test can read the calls it
                // logged.
                s.ConstructUsing(() => service);
                s.OnStart(x => x.Calls.Add("start"));
                s.OnStop(x => x.Calls.Add("stop"));
            });
        }, console, new ServiceApplicationRunner(new HostApplicationFactory()));

        // The console runner must have been the one used, and for the service name set above.
        Assert.Equal("lorberel-service", console.WaitedFor);
        Assert.Equal(new[] { "start", "stop" }, service.Calls);
    }
}
