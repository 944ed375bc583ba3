using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using Liberation.Configuration;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Service.Vpn.Configs;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class OpenVpnConfigTests
{
    private const string Template = """
        <xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
          <xsl:output method="text"/>
          <xsl:template match="/config">proto <xsl:value-of select="substring-after(technology/@identifier, 'openvpn_')"/>
        <xsl:for-each select="ips/ip">remote <xsl:value-of select="@address"/> 1194
        </xsl:for-each></xsl:template>
        </xsl:stylesheet>
        """;

    /// <summary>The downloads address as a resource setting pointing at the test's own server; the other settings as shipped.</summary>
    internal sealed class DownloadsBaseUrlResources(string address, ResourceManager shipped) : ResourceManager
    {
        public override string? GetString(string name, CultureInfo? culture) =>
            name == nameof(ConstResources.DownloadsBaseUrl) ? address : shipped.GetString(name, culture);
    }

    /// <summary>
    /// The OpenVPN template files the service reads for UDP and TCP: 066's machine-wide one (the
    /// downloaded template kept) and the one bundled beside the service.
    /// </summary>
    internal static readonly string[] Templates =
        [TemplatePathByVpnProtocol.Value(VpnProtocol.Udp), Path.Combine(AppContext.BaseDirectory, "configs", "templates", "template.xslt")];

    /// <summary>
    /// Job 4: the config for a server and protocol is rendered from the template the downloads address
    /// serves (downloaded once, then kept in the per-protocol file and the cache); with the server down
    /// and no file, from the template bundled beside the service.
    /// </summary>
    [Fact]
    public Task ConfigIsBuiltFromTheServedTemplateAndFromTheBundledOneWhenTheServerIsDown() => SettingsStorageTests.KeepingTheFiles(async () =>
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        var (templateFile, bundled) = (Templates[0], Templates[1]);
        foreach (var template in Templates.Where(File.Exists))
        {
            File.Delete(template);
        }
        var resourceManagerField = typeof(ConstResources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)!;
        var shipped = ConstResources.ResourceManager;
        var address = $"http://127.0.0.1:{FreePort()}/";
        var connection = new VpnConnectionProxy { ServerIp = "192.0.2.10", VpnProtocol = VpnProtocolProxy.Udp };
        var requests = new List<string>();
        try
        {
            resourceManagerField.SetValue(null, new DownloadsBaseUrlResources(address, shipped));
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(address);
                listener.Start();
                var serving = Serve(listener, requests);

                using var container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
                var config = OpenVpnConfigOf(container);
                var first = await File.ReadAllTextAsync(await config.Build(connection));
                var second = await File.ReadAllTextAsync(await config.Build(connection));
                listener.Stop();
                await serving;

                Assert.Equal("/configs/templates/ovpn/1.0/template.xslt", Assert.Single(requests));
                Assert.Contains("proto udp", first);
                Assert.Contains("remote 192.0.2.10 1194", first);
                Assert.Equal(first, second);
                Assert.Equal(Template, await File.ReadAllTextAsync(templateFile));
            }

            File.Delete(templateFile);
            Directory.CreateDirectory(Path.GetDirectoryName(bundled)!);
            File.WriteAllText(bundled, Template.Replace("proto ", "bundled proto "));
            using var restarted = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
            var fromBundled = await File.ReadAllTextAsync(await OpenVpnConfigOf(restarted).Build(connection));
            Assert.Contains("bundled proto udp", fromBundled);
            Assert.Contains("remote 192.0.2.10 1194", fromBundled);
        }
        finally
        {
            resourceManagerField.SetValue(null, shipped);
        }
    }, Templates);

    /// <summary>The OpenVPN config as the service's modules register it.</summary>
    private static OpenVpnConfig OpenVpnConfigOf(LorbeRel.Startup.MelranexContainer container) =>
        container.ResolveWithoutLifeTimeScope<IEnumerable<IVpnConfig>>().OfType<OpenVpnConfig>().Single();

    private static async Task Serve(HttpListener listener, List<string> requests)
    {
        try
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                requests.Add(context.Request.Url!.AbsolutePath);
                var content = Encoding.UTF8.GetBytes(Template);
                await context.Response.OutputStream.WriteAsync(content);
                context.Response.Close();
            }
        }
        catch (Exception e) when (e is ObjectDisposedException or HttpListenerException)
        {
            // the stop fails the pending wait, before or after IsListening turns false
        }
    }

    private static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }
}
