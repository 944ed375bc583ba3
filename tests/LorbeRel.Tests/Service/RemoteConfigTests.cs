/*
 * Points the remote settings address at a local HttpListener by swapping the ResourceManager
 * behind ConstResources, then builds a CDN-based config manager twice. The first manager fetches a
 * JSON body over HTTP. The second runs after the listener is gone and must get the same value from
 * the local copy the first fetch left. The local file is removed at the start, so the fallback can
 * only read what this run fetched. The original resource manager is restored in a finally block.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Resources;
using System.Text;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.RemoteConfig;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class RemoteConfigTests
{
    /// <summary>The remote settings address as a resource setting pointing at the test's own server.</summary>
    private sealed class RemoteSettingsLocationResources(string location) : ResourceManager
    {
        /// <summary>
        /// Only the RemoteSettingsLocation lookup is answered; every other resource name gets an
        /// empty string.
        /// </summary>
        public override string GetString(string name, CultureInfo culture) =>
            name == nameof(ConstResources.RemoteSettingsLocation) ? location : string.Empty;
    }

    /// <summary>The service's local copy of the remote config, machine-wide.</summary>
    private static readonly string LocalFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "remote.json");

    /// <summary>Job 3: the config comes from the HTTP server the setting names; when the fetch fails, the local copy is used.</summary>
    [Fact]
    public Task ConfigIsFetchedFromTheSettingsAddressAndFallsBackToTheLocalCopy() => SettingsStorageTests.KeepingTheFiles(async () =>
    {
        // No local copy yet: the fallback reads the one the fetch keeps.
        if (File.Exists(LocalFile))
        {
            File.Delete(LocalFile);
        }
        // The static field behind ConstResources is reached by reflection. Its old value is kept
        // so the finally block can restore it for other tests.
        var resourceManagerField = typeof(ConstResources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)!;
        var previousResources = resourceManagerField.GetValue(null);
        var address = $"http://127.0.0.1:{FreePort()}/remote-settings.json";
        var httpClientFactory = new ServiceCollection().AddHttpClient().BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        try
        {
            resourceManagerField.SetValue(null, new RemoteSettingsLocationResources(address));
            using (var listener = new HttpListener())
            {
                // The prefix is the address up to and including its last slash, since HttpListener
                // prefixes must end in one. The settings file name is left for the request path.
                listener.Prefixes.Add(address[..(address.LastIndexOf('/') + 1)]);
                listener.Start();
                // The listener serves a single request and is disposed at the end of this block,
                // so the second manager below has no server to reach.
                var serving = ServeOnce(listener, "{\"vpnPingTimeout\":\"42\"}");

                using var fetching = NewConfigManager(httpClientFactory);
                // The served value is the string "42"; asked with an int default, the manager
                // returns it as the number 42.
                Assert.Equal(42, await fetching.GetValue("vpnPingTimeout", 0));
                // Awaiting the serving task ensures the response was written and closed before the
                // listener is disposed.
                await serving;
            }

            using var fallingBack = NewConfigManager(httpClientFactory);
            // Asked with a string default, the fallback returns the stored text exactly as it
            // appears in the JSON.
            Assert.Equal("42", await fallingBack.GetValue("vpnPingTimeout", "none"));
        }
        finally
        {
            resourceManagerField.SetValue(null, previousResources);
        }
    }, LocalFile);

    /// <summary>
    /// Each manager gets its own provider, downloader and local manager; they share only the HTTP
    /// client factory.
    /// </summary>
    private static CdnBasedConfigManager NewConfigManager(IHttpClientFactory httpClientFactory) =>
        new(new RemoteConfigProvider(new FileDownloader(httpClientFactory)), new LocalConfigManager(),
            NullLogger<CdnBasedConfigManager>.Instance);

    private static async Task ServeOnce(HttpListener listener, string body)
    {
        var context = await listener.GetContextAsync();
        var content = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json";
        await context.Response.OutputStream.WriteAsync(content);
        context.Response.Close();
    }

    /// <summary>
    /// The operating system picks a free loopback port, and the socket is disposed on return so the
    /// HttpListener can bind that port.
    /// </summary>
    private static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }
}
