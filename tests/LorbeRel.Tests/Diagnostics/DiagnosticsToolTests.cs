using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Autofac;
using Liberation.Diagnostics.Core;
using Liberation.Diagnostics.Diagnostics;
using Liberation.HelpDesk.Contracts.Errors;
using LorbeRel.DiagnosticsTool.Ioc;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.ViewModels;
using LorbeRel.Logging.NLog;

namespace LorbeRel.Tests.Diagnostics;

/// <summary>
/// The tool's screens from Program's container: the diagnostics tab's send flow (what
/// DiagnosticsViewModel runs after its warning dialog; its report-sent popup's model holds a WPF
/// timer, so the flow is run from the strategy here) with a loopback HttpListener as the help
/// desk, a dump tab's start, and the audit policy and log tabs (the log configured as Program's start does).
/// </summary>
[Collection("NLog configuration")]
public class DiagnosticsToolTests
{
    private readonly string _root = Directory.CreateTempSubdirectory("diagnostics-tool").FullName;

    /// <summary>The module's dumps folder: Dumps beside the folder the tool sits in.</summary>
    private static readonly string Dumps = Directory.CreateDirectory(Path.Combine(
        Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetEntryAssembly()!.Location))!, "Dumps\\")).FullName;

    [Fact]
    public async Task StartSendsATicketHoldingTheLogsAndTheCompressedDumps()
    {
        var uploads = new Dictionary<string, byte[]>();
        using var desk = HelpDesk(async (context, body) =>
        {
            if (context.Request.Url!.AbsolutePath.EndsWith("uploads.json"))
            {
                uploads[context.Request.QueryString["filename"]!] = body;
                return """{"upload":{"token":"t1"}}""";
            }
            return """{"request":{"id":42}}""";
        });
        var dump = Path.Combine(Dumps, $"LorbeRel.exe.{Guid.NewGuid():N}.dmp");
        File.WriteAllText(dump, "dump");

        try
        {
            Assert.Equal(42, await Send());
        }
        finally
        {
            File.Delete(dump);
            File.Delete(Path.ChangeExtension(dump, "zip"));
        }

        using var zip = new ZipArchive(new MemoryStream(uploads["DiagnosticsArchive.zip"]));
        Assert.Contains(zip.Entries, e => e.Name == "app-2026-01-01.log");
        Assert.Contains(zip.Entries, e => e.Name == "service-2026-01-01.log");
        // The service's settings and records folders are listed.
        var log = new StreamReader(zip.GetEntry("DiagnosticsLog.txt")!.Open()).ReadToEnd();
        Assert.Contains("records =====", log);
        using var reader = new StreamReader(new GZipStream(new MemoryStream(uploads[Path.GetFileName(Path.ChangeExtension(dump, "zip"))]), CompressionMode.Decompress));
        Assert.Equal("dump", reader.ReadToEnd());
    }

    /// <summary>
    /// The help desk refuses the connection: the send ends in the tool's own error path (the
    /// exception DiagnosticsViewModel ends the flow on), with the archive kept for sending by hand.
    /// </summary>
    [Fact]
    public async Task ARefusingHelpDeskEndsInTheToolsErrorPath()
    {
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        DiagnosticsTool.Ioc.Properties.Resources.HelpDeskBaseUrl = $"http://127.0.0.1:{((IPEndPoint)closed.LocalEndpoint).Port}";
        closed.Stop();

        await Assert.ThrowsAsync<HelpDeskFailedException>(Send);
        Assert.Single(Directory.GetFiles(Path.Combine(_root, "out"), "*.zip"));
    }

    /// <summary>
    /// The app dump tab's Create dump turns on Windows' crash dumps for the app first: Windows'
    /// registry, which this machine hasn't. Every tab of the shell has a view the locator finds.
    /// </summary>
    [Fact]
    public async Task TheAppDumpTabStartsAtWindowsCrashDumpSettings()
    {
        using var container = Container();

        var noRegistry = await Assert.ThrowsAnyAsync<Exception>(container.Resolve<AppDumpViewModel>().CreateDump);
        Assert.Contains(nameof(LorbeRel.DiagnosticsTool.Logic.Dumps.DumpRegistry.IsDumpsEnabled), noRegistry.StackTrace);
        Assert.All(typeof(ShellViewModel).GetConstructors()[0].GetParameters(), p => Assert.NotNull(ViewLocator.LocateTypeForModelType(p.ParameterType)));
    }

    /// <summary>
    /// The audit policy tabs' buttons run auditpol elevated (the shell's runas) to switch the filtering platform's auditing
    /// on and off; off Windows the shell finds nothing to open it with (error 1155, no association), and that failure is
    /// what the tool logs. The log tab's Read log then shows those lines.
    /// </summary>
    [Fact]
    public void TheAuditPolicyButtonsRunTheirCommandAndTheLogTabShowsWhatTheToolLogged()
    {
        using var container = Container();
        LorbeRelLogConfiguration.Configure(Program.LogFile);
        try
        {
            var log = container.Resolve<LogViewModel>();
            log.ReadLog();
            var before = log.Text.Length;

            container.Resolve<EnableAuditPolicyViewModel>().EnableAuditPolicy();
            container.Resolve<DisableAuditPolicyViewModel>().DisableAuditPolicy();
            NLog.LogManager.Flush();
            log.ReadLog();

            var logged = log.Text[before..];
            Assert.Contains("auditpol /set /subcategory:\"Filtering Platform Packet Drop\",\"Filtering Platform Connection\" /success:enable /failure:enable", logged);
            Assert.Contains("/success:disable /failure:disable", logged);
            Assert.Equal(2, logged.Split('\n').Count(line => line.Contains("ERROR") && line.Contains("auditpol ended") && line.Contains("1155")));
        }
        finally
        {
            NLog.LogManager.Configuration = null;
        }
    }

    private async Task<int> Send()
    {
        using var container = Container();
        // Every other HttpClient the collectors make (the VPN insights call) stays on loopback.
        var proxy = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9", BypassOnLocal: true);
        try
        {
            return await container.Resolve<SendDiagnosticsStrategy>().Execute(container.Resolve<DiagnosticsSettings>(), CancellationToken.None);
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

        var builder = Program.CreateContainerBuilder();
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
