using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Autofac;
using LorbeRel.Application.Services.CyberSec;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.CyberSec;
using LorbeRel.Resources.Properties;
using LorbeRel.Tests.Service;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class CyberSecDnsHostsTests
{
    /// <summary>
    /// The CyberSec DNS hosts in the app's container (DnsModule's: the after-startup refresh timer and
    /// the hosts the VPN's DNS takes share one remote-with-fallback source): with no saved hosts they are
    /// fetched from the downloads address (a stand-in on 127.0.0.1) and saved; with the remote down,
    /// from the hosts file beside the app.
    /// </summary>
    [Fact]
    public async Task HostsComeFromTheRemoteAndFromTheBundledFileWhenTheRemoteIsDown()
    {
        var bundled = Path.Combine(AppContext.BaseDirectory, ProgramFilesCyberSecHostsProvider.HostsFileName);
        var resourceManagerField = typeof(ConstResources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)!;
        var shipped = ConstResources.ResourceManager;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        try
        {
            resourceManagerField.SetValue(null, new OpenVpnConfigTests.DownloadsBaseUrlResources(address, shipped));
            var root = Directory.CreateTempSubdirectory("lorberel-cybersec-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            using var container = ClientContainer.Build();
            Assert.Single(container.ComponentRegistry.RegistrationsFor(new Autofac.Core.TypedService(typeof(LorbeRel.Core.Contracts.Interfaces.Startup.IAfterStartup))),
                r => r.Activator.LimitType == typeof(LocalCyberSecDnsHostsUpdateTimer));
            var hosts = container.Resolve<ICyberSecDnsHosts>();
            var settings = container.Resolve<IAppSettingsManager>();
            settings.Save(s => s.CyberSecHosts = Array.Empty<string>());

            var requests = new List<string>();
            using (var cdn = new HttpListener())
            {
                cdn.Prefixes.Add(address);
                cdn.Start();
                _ = Task.Run(async () =>
                {
                    var context = await cdn.GetContextAsync();
                    requests.Add(context.Request.Url!.AbsolutePath);
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes("""["198.51.100.1", " ", "198.51.100.2 "]"""));
                    context.Response.Close();
                });
                Assert.Equal(new[] { "198.51.100.1", "198.51.100.2" }, await hosts.Addresses());
            }

            Assert.Equal("/configs/cybersec/dns-hosts.json", Assert.Single(requests));
            Assert.Equal(new[] { "198.51.100.1", "198.51.100.2" }, settings.Get().CyberSecHosts);

            File.WriteAllText(bundled, """["198.51.100.9"]""");
            settings.Save(s => s.CyberSecHosts = Array.Empty<string>());
            Assert.Equal(new[] { "198.51.100.9" }, await hosts.Addresses());
            Assert.Equal(new[] { "198.51.100.9" }, settings.Get().CyberSecHosts);
        }
        finally
        {
            resourceManagerField.SetValue(null, shipped);
            File.Delete(bundled);
        }
    }
}
