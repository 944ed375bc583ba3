using LorbeRel.Tests.Updater;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Internals;

namespace LorbeRel.Tests.Ipc;

public class ProductUpdateIpcTests
{
    /// <summary>
    /// A product registers with the updater service's own IPC server; from then on the service
    /// takes its session as the product session (a heartbeat on it is accepted, before it is not).
    /// </summary>
    [Fact]
    public async Task ProductRegistersWithTheUpdateService()
    {
        using var run = new UpdaterRun(FileCertificateVerificator.Create(), []);
        var heartbeat = new SimpleProductRequestMessage { Name = "Product", Version = "1.0.0" };
        Assert.Equal(ErrorCode.InvalidSessionInfo, (await run.Client.Heartbeat(heartbeat)).ErrorCode);

        var registered = await run.Register();

        Assert.True(registered.IsSuccess, registered.ErrorDetails);
        Assert.True((await run.Client.Heartbeat(heartbeat)).IsSuccess);
    }
}
