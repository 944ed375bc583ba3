using Liberation.Configuration;
using LorbeRel.Service.Configuration;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.ServiceProxy.ServiceInfo;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Routing.Utils;
using LorbeRel.Service.Logging;
using LorbeRel.Tests.Ipc;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class ServiceStartTests
{
    /// <summary>Job 1: the service, started from the container ServiceContainerBuilder builds, answers a client's IPC calls.</summary>
    [Fact]
    public async Task StartedServiceAnswersVersionAndChannelStatusOverIpc()
    {
        // What the start's UseAssemblyInfoForServiceInfo does first.
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        await service.Start();
        try
        {
            var channel = service.Channel;
            await IpcTestWait.For(() => ChannelUtilities.Exists(channel));

            var expectedVersion = container.ResolveWithoutLifeTimeScope<ISandboxAssembliesCacheProvider>().EntryAssemblyVersionObject();
            Assert.Equal(expectedVersion, await ClientUtilities.ChainedIpcClient<IServiceVersionInformationGrpc>(channel).GetVersion());
            Assert.True(await ClientUtilities.ChainedIpcClient<IServiceChannelStatusGrpc>(channel).IsServiceReady());
        }
        finally
        {
            service.Stop();
        }
    }
}
