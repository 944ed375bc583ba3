using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using Liberation.Diagnostics.Core;
using Liberation.Diagnostics.Diagnostics;
using Liberation.HelpDesk.Contracts.Errors;
using LorbeRel.DiagnosticsTool.Ioc;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.Logic.Dumps;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Diagnostics;

/// <summary>
/// The tool's classes as DiagnosticsModule joins them; a loopback HttpListener is the help desk.
/// </summary>
public class DiagnosticsToolTests
{
    private readonly string _root = Directory.CreateTempSubdirectory("diagnostics-tool").FullName;

    [Fact]
    public async Task SendsTheAppAndServiceLogsAsAHelpDeskTicket()
    {
        byte[]? upload = null;
        using var desk = HelpDesk(async (context, body) =>
        {
            if (context.Request.Url!.AbsolutePath.EndsWith("uploads.json"))
            {
                upload = body;
                return """{"upload":{"token":"t1"}}""";
            }
            return """{"request":{"id":42}}""";
        });

        var ticket = await Send();

        Assert.Equal(42, ticket);
        using var zip = new ZipArchive(new MemoryStream(upload!));
        Assert.Contains(zip.Entries, e => e.Name == "app-2026-01-01.log");
        Assert.Contains(zip.Entries, e => e.Name == "service-2026-01-01.log");
    }

    [Fact]
    public async Task AFailedSendIsRethrown()
    {
        using var desk = HelpDesk((context, _) =>
        {
            context.Response.StatusCode = 500;
            return Task.FromResult("{}");
        });

        await Assert.ThrowsAsync<HelpDeskFailedException>(Send);
    }

    [Fact]
    public async Task TheAppDumpIsFoundAndCompressedBesideIt()
    {
        using var container = Container();
        var dumps = Path.Combine(_root, "Dumps");
        var dump = container.Resolve<DumpManager>().GetDumpFileAsync("LorbeRel.exe", dumps, CancellationToken.None);
        File.WriteAllText(Path.Combine(dumps, "Other.exe.1.dmp"), "other");
        File.WriteAllText(Path.Combine(dumps, "LorbeRel.exe.7.dmp"), "dump");

        var path = (await dump.WaitAsync(TimeSpan.FromSeconds(10))).Path;
        var zip = Path.ChangeExtension(path, "zip");
        await container.Resolve<DumpCompressionManager>().CompressAsync(path, zip, CancellationToken.None);

        Assert.EndsWith("LorbeRel.exe.7.dmp", path);
        using var reader = new StreamReader(new GZipStream(File.OpenRead(zip), CompressionMode.Decompress));
        Assert.Equal("dump", reader.ReadToEnd());
    }

    private async Task<int> Send()
    {
        using var container = Container();
        // Every other HttpClient the collectors make (the VPN insights call) stays on loopback.
        var proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9", BypassOnLocal: true);
        try
        {
            return await container.Resolve<SendDiagnosticsStrategy>().Execute(new DiagnosticsSettings(), CancellationToken.None);
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
        }
    }

    private IContainer Container()
    {
        string Folder(string name) => Directory.CreateDirectory(Path.Combine(_root, name)).FullName;
        File.WriteAllText(Path.Combine(Folder("app"), "app-2026-01-01.log"), "app");
        File.WriteAllText(Path.Combine(Folder("service"), "service-2026-01-01.log"), "service");

        var builder = new ContainerBuilder();
        builder.RegisterModule<DiagnosticsModule>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        // The module's folders are this machine's; the test's own take their place.
        builder.RegisterType<LorbeRelDiagnostics>()
            .WithParameter("appLogsFolder", Folder("app"))
            .WithParameter("serviceLogsFolder", Folder("service"))
            .WithParameter("diagnosticsFolder", Folder("out") + Path.DirectorySeparatorChar)
            .WithParameter("userTempFolder", Folder("temp"))
            .WithParameter("systemTempFolder", Folder("temp"))
            .WithParameter("lorbeRelLocalDataFolder", Folder("data"))
            .WithParameter("updaterLogsFolder", Folder("updater"))
            .SingleInstance();
        return builder.Build();
    }

    /// <summary>
    /// Sets the help-desk address setting to a loopback listener that answers with the handler.
    /// </summary>
    private static HttpListener HelpDesk(Func<HttpListenerContext, byte[], Task<string>> answer)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        DiagnosticsTool.Ioc.Properties.Resources.HelpDeskBaseUrl = $"http://127.0.0.1:{port}";
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var body = new MemoryStream();
                await context.Request.InputStream.CopyToAsync(body);
                var reply = Encoding.UTF8.GetBytes(await answer(context, body.ToArray()));
                await context.Response.OutputStream.WriteAsync(reply);
                context.Response.Close();
            }
        });
        return listener;
    }
}
