/*
 * Builds the IPC server the way a container module would. A gRPC service type is registered,
 * BuildIpcServer adds the router for a fresh channel, and the router is resolved from the built
 * container. The test then waits for the channel's pipes and calls the service through a chained
 * client, reusing IGreeterIpc and IpcTestWait from the routing tests.
 */
using Autofac;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.AutoFac;
using Melranex.Communication.Ipc.Routing.Server;
using Melranex.Communication.Ipc.Routing.Utils;

namespace LorbeRel.Tests.Ipc;

public class ContainerIpcServerTests
{
    /// <summary>
    /// Carries both the IGrpcService marker for IGreeterIpc and the interface itself. Its reply
    /// puts a fixed prefix before the name, so the answer shows it came from this service.
    /// </summary>
    private sealed class VersionService : IGrpcService<IGreeterIpc>, IGreeterIpc
    {
        public Task<string> Greet(string name) => Task.FromResult("1.0 " + name);
    }

    /// <summary>As the client service's module registers its IPC services and its server.</summary>
    [Fact]
    public async Task ServerBuiltInTheContainerServesTheRegisteredServicesOnItsChannel()
    {
        var channel = "MelranexTest" + Guid.NewGuid().ToString("N");
        var builder = new ContainerBuilder();
        builder.RegisterGrpcServiceType<VersionService>();
        builder.BuildIpcServer(channel, "", "LorbeRelService");
        using var container = builder.Build();

        var server = container.Resolve<MelranexGrpcServerRouter>();
        // The wait comes after the resolve, so the pipes are only expected once the router exists.
        await IpcTestWait.For(() => ChannelUtilities.Exists(channel) && ChannelUtilities.Exists($"V2\\{channel}"));

        Assert.Equal(channel, server.Channel);
        Assert.Equal("1.0 client", await ClientUtilities.ChainedIpcClient<IGreeterIpc>(channel).Greet("client"));
    }
}
