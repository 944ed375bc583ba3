using System.Net;
using System.Net.Sockets;
using System.Text;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using Melranex.Communication.UpdateService.Product;
using Melranex.Communication.UpdateService.Service;
using UpdaterWindowsService;
using UpdaterWindowsService.CrashReporting;
using UpdaterWindowsService.Grpc;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Internals;

namespace LorbeRel.Tests.Updater;

/// <summary>
/// 074's product server admitting every client: its own admission wants the client program
/// signed by the maker (Windows code signing), which no program here is.
/// </summary>
internal class AdmittingUpdateServiceIpcServer : UpdateServiceIpcServer
{
    public AdmittingUpdateServiceIpcServer(string channel) : base(channel, null!) { }

    protected override bool VerifyNewClientConnection(int pid, string clientProcess) => true;
}

/// <summary>
/// The updater service as its start joins it, a product registered with it over IPC, and an
/// update feed on 127.0.0.1 offering a version (2.0.0 unless given) whose setup is the given bytes.
/// </summary>
internal sealed class UpdaterRun : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly UpdaterServiceHost _host;

    public string Folder { get; } = Directory.CreateTempSubdirectory("updater").FullName;
    public string SetupUrl { get; }
    public UpdateServiceIpcClient Client { get; }
    public ProductIpcServer Product { get; private set; } = null!;

    public UpdaterRun(ICertificateVerificator verificator, byte[] setup, string version = "2.0.0", string? channel = null)
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var baseUrl = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
        socket.Stop();
        SetupUrl = $"{baseUrl}setup{Guid.NewGuid():N}.exe";
        var feed = Encoding.UTF8.GetBytes($"""
            <feed><channel><title>T</title><description>D</description><releases>
              <release><title>Two</title><description>2</description><version>{version}</version><update url="{SetupUrl}" /></release>
            </releases></channel></feed>
            """);
        _listener.Prefixes.Add(baseUrl);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                await context.Response.OutputStream.WriteAsync(context.Request.Url!.AbsolutePath.EndsWith("feed.xml") ? feed : setup);
                context.Response.Close();
            }
        });

        channel ??= "UpdTest" + Guid.NewGuid().ToString("N");
        _host = Program.CreateHost(new AdmittingUpdateServiceIpcServer(channel),
            new UpdateServiceBrareVanCenterIpcServer("UpdTestCenter" + Guid.NewGuid().ToString("N"), null!), verificator, new BugsnagReporter(""));
        _host.Start();
        Client = new UpdateServiceIpcClient(channel);
        FeedUrl = baseUrl + "feed.xml";
    }

    public string FeedUrl { get; }

    /// <summary>Registers the product and opens its own pipe for the service's notifications.</summary>
    public async Task<RpcResult> Register()
    {
        Product = new ProductIpcServer(await Client.GetSessionAsync());
        return await Client.RegisterProduct(new ProductRegistrationMessage
        {
            Name = "Product", Version = "1.0.0", FeedUrl = FeedUrl, DownloadSavePath = Folder
        });
    }

    public Task<RpcResult> CheckForUpdates() =>
        Client.CheckForProductUpdates(new CheckForProductUpdatesMessage { Name = "Product", Version = "1.0.0" });

    public void Dispose()
    {
        Product?.Dispose();
        _host.Dispose();
        _listener.Close();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Runs an UpdaterRun in a process of its own, as the app finds the service: by its pipe and its
/// process name. Arguments: CHANNEL FEED-VERSION; prints the feed's address, stops when its input
/// closes.
/// </summary>
internal static class UpdaterServiceProcess
{
    public static void Main(string[] args)
    {
        using var run = new UpdaterRun(FileCertificateVerificator.Create(), [], args[1], args[0]);
        Console.WriteLine(run.FeedUrl);
        Console.In.ReadToEnd();
    }
}
