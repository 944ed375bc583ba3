using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Liberation.Configuration;
using LorbeRel.Service.Configuration;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.ServiceProxy.ServiceInfo;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Routing.Utils;
using LorbeRel.Service.Logging;
using LorbeRel.Tests.Ipc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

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

    /// <summary>
    /// Job 1: the service's stop runs the shutdown steps its container registers (the leak guard's
    /// clean-up, the temporary leak block's lift, the Threat Protection firewall rules' removal, Meshnet's
    /// tunnel and rules turned off, the VPN connection's deinitializer) before its IPC server closes; its
    /// start runs the OpenVPN adapters' before-startup steps and starts the updater service's watch. The
    /// packet-divert driver, Windows' firewall, adapter installers and service manager they use are not on
    /// this machine, so each step is seen in the log its executor writes.
    /// </summary>
    [Fact]
    public async Task StoppingTheServiceRunsItsShutdownSteps()
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        var log = new LogRecorder();
        var logging = ServiceLoggingConfigurator.CreateConfiguration(isQa: false);
        logging.AddSingleton<ILoggerProvider>(log);
        using var container = ServiceContainerBuilder.Build(logging);
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        await service.Start();

        service.Stop();

        Assert.All(new[] { "LeakGuard", "TemporaryLeakProtectionService", "ThreatProtectionWFPControl", "MeshnetManagerTunnelDeinitializer", "VpnConnectionManagerDeinitializer" },
            step => Assert.True(log.Contains("Finished IBeforeShutdown." + step + "."), step));
        Assert.All(new[] { "Executing IBeforeStartup.DcoAdapterInstaller", "Finished IAfterStartup.UpdaterServiceHealthChecker." }, step => Assert.True(log.Contains(step), step));
    }

    /// <summary>
    /// The service's server-certificate check pins the roots shipped in its Certificates folder: a chain
    /// ending in a shipped root passes, one ending in another root fails even with no policy errors, and
    /// a certificate for another host name fails even under a shipped root.
    /// </summary>
    [Fact]
    public void CertificateCheckPinsTheShippedRoots()
    {
        X509Chain ChainOf(string name)
        {
            using var key = ECDsa.Create();
            var chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck } };
            chain.Build(new CertificateRequest(name, key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1)));
            return chain;
        }
        var shipped = ChainOf("CN=Shipped root");
        var folder = Path.Combine(AppContext.BaseDirectory, "Certificates");
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "root.cer"), shipped.ChainElements[0].Certificate.Export(X509ContentType.Cert));
        try
        {
            var validator = new LorbeRel.Infrastructure.Certificates.CertificateValidator();
            Assert.True(validator.ValidateRootCertificate(shipped, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.False(validator.ValidateRootCertificate(ChainOf("CN=Other root"), SslPolicyErrors.None));
            Assert.False(validator.ValidateRootCertificate(shipped, SslPolicyErrors.RemoteCertificateNameMismatch));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }
}

/// <summary>
/// A log output the test reads: every entry the container's loggers write, with its exception.
/// </summary>
internal sealed class LogRecorder : ILoggerProvider, ILogger
{
    private readonly System.Collections.Concurrent.ConcurrentQueue<string> _entries = new();

    public bool Contains(string text) => _entries.Any(entry => entry.Contains(text));

    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) =>
        _entries.Enqueue(formatter(state, exception) + " " + exception);

    public void Dispose()
    {
    }
}
