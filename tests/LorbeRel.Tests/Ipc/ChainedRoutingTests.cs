/*
 * Starts a gRPC server router with a greeter service on a uniquely named channel and waits for its
 * pipes. It then checks that pipe discovery maps the channel to its capability and interface. It
 * also checks that a chained client gets answers and error codes back across the pipe. IpcTestWait
 * is the polling helper the IPC tests share to wait for pipes.
 */
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using Melranex.Communication.Ipc.Routing.Server;
using Melranex.Communication.Ipc.Routing.Utils;

namespace LorbeRel.Tests.Ipc;

public interface IGreeterIpc
{
    Task<string> Greet(string name);
}

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ChainedRoutingTests
{
    private class Greeter : IGreeterIpc
    {
        public Task<string> Greet(string name) => Task.FromResult("Hello " + name);
    }

    [Fact]
    public async Task ChainedClientGetsServerAnswer_AndDiscoveryFindsServerPipe()
    {
        // A GUID in the name keeps runs from meeting each other's pipes.
        var channel = "MelranexTest" + Guid.NewGuid().ToString("N");
        // The pattern is a process-wide option; narrowing it to this channel keeps discovery from
        // listing other servers' pipes.
        IpcOptions.Instance.PipesPattern = channel + "*";
        using var router = new MelranexGrpcServerRouter(channel, "greeting", Array.Empty<IGrpcServiceBuilder>())
            .RegisterService<IGreeterIpc>(new Greeter());
        // Both the plain channel pipe and its V2 pipe must exist before any discovery or client
        // call.
        await IpcTestWait.For(() => ChannelUtilities.Exists(channel) && ChannelUtilities.Exists($"V2\\{channel}"));

        using var discovery = new PipeDiscovery();
        await discovery.InitialSetup();
        Assert.Equal(new[] { channel }, discovery.ChannelsOfCapability("greeting"));
        // Discovery is asked both by capability name and by interface, and both answers must name
        // only this channel.
        Assert.Equal(new[] { channel }, discovery.GetCaller<IGreeterIpc>().ChannelsImplementing);

        var client = ClientUtilities.ChainedIpcClient<IGreeterIpc>(channel);
        Assert.Equal("Hello pipe", await client.Greet("pipe"));
    }

    private class Refuser : IGreeterIpc
    {
        /// <summary>
        /// Throws a client exception with a specific code, so the other test can check that the
        /// code crosses the pipe.
        /// </summary>
        public Task<string> Greet(string name) => throw new MelranexClientGrpcException("refused", ErrorCode.InvalidSessionInfo);
    }

    [Fact]
    public async Task ServerErrorCodeReachesChainedClient()
    {
        var channel = "MelranexTest" + Guid.NewGuid().ToString("N");
        using var router = new MelranexGrpcServerRouter(channel, "greeting", Array.Empty<IGrpcServiceBuilder>())
            .RegisterService<IGreeterIpc>(new Refuser());
        await IpcTestWait.For(() => ChannelUtilities.Exists(channel) && ChannelUtilities.Exists($"V2\\{channel}"));

        var client = ClientUtilities.ChainedIpcClient<IGreeterIpc>(channel);
        var error = await Assert.ThrowsAsync<MelranexClientGrpcException>(() => client.Greet("pipe"));
        // The code must come through, not just the exception type.
        Assert.Equal(ErrorCode.InvalidSessionInfo, error.Code);
    }
}

internal static class IpcTestWait
{
    public static async Task For(Func<bool> condition)
    {
        // Polls at most 1200 times, 50 ms apart, which is about one minute; the loop stops as soon
        // as the condition holds.
        for (var i = 0; i < 1200 && !condition(); i++)
        {
            await Task.Delay(50);
        }
        // The condition is checked once more, so a timeout fails the test here instead of
        // returning quietly.
        Assert.True(condition());
    }
}
