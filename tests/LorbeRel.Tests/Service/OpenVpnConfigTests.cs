using System.Net;
using System.Net.Sockets;
using System.Text;
using AutoMapper;
using Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Service.Contracts.Configuration;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Service.Vpn;
using LorbeRel.Service.Vpn.Configs;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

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

    /// <summary>
    /// Job 4: the config for a server and protocol is rendered from the remote template (downloaded
    /// once from the address the settings give), which is then kept in the per-protocol file and the
    /// cache; a fresh cache reads the file without going to the server.
    /// </summary>
    [Fact]
    public async Task ConfigIsBuiltFromTheRemoteTemplateThenFromItsFileAndCache()
    {
        var templateFile = TemplatePathByVpnProtocol.Value(VpnProtocol.Udp);
        var previousTemplate = File.Exists(templateFile) ? File.ReadAllBytes(templateFile) : null;
        File.Delete(templateFile);
        var address = $"http://127.0.0.1:{FreePort()}/";
        var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["DownloadsBaseAddress"] = address }).Build();
        var httpClientFactory = new ServiceCollection()
            .AddHttpClient(Options.DefaultName, client => client.BaseAddress = new Uri(settings["DownloadsBaseAddress"]))
            .Services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        var mapper = new ProxyContractsMapper(new MapperConfiguration(c => c.AddProfile<VpnProtocolProfile>()).CreateMapper());
        var connection = new VpnConnectionProxy { ServerIp = "192.0.2.10", VpnProtocol = VpnProtocolProxy.Udp };
        var requests = new List<string>();
        try
        {
            using var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            var serving = Serve(listener, requests);

            var config = new OpenVpnConfig(new FileDownloader(httpClientFactory), new Cache(), mapper, new SandboxAssembliesCacheProvider());
            var first = await File.ReadAllTextAsync(await config.Build(connection));
            var second = await File.ReadAllTextAsync(await config.Build(connection));
            listener.Stop();
            await serving;

            var fromFile = await File.ReadAllTextAsync(await new OpenVpnConfig(new FileDownloader(httpClientFactory), new Cache(), mapper, new SandboxAssembliesCacheProvider()).Build(connection));

            Assert.Equal("/configs/templates/ovpn/1.0/template.xslt", Assert.Single(requests));
            Assert.Contains("proto udp", first);
            Assert.Contains("remote 192.0.2.10 1194", first);
            Assert.Equal(first, second);
            Assert.Equal(first, fromFile);
            Assert.Equal(Template, await File.ReadAllTextAsync(templateFile));
        }
        finally
        {
            if (previousTemplate != null)
            {
                File.WriteAllBytes(templateFile, previousTemplate);
            }
            else
            {
                File.Delete(templateFile);
            }
        }
    }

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
        catch (Exception) when (!listener.IsListening)
        {
        }
    }

    private static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }
}
