/*
 * Serves a fixed update feed once from a local HttpListener on a free port. It checks that the
 * updater, asked for the beta channel at version 1.5, returns that channel's highest version with
 * its title and download address. The feed lists beta releases out of version order and adds an
 * unnamed channel with a higher version. The test therefore fails if the updater takes the last
 * entry or reads the wrong channel.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Flare.Net;

namespace LorbeRel.Tests.FlareNet;

public class FeedTests
{
    private const string Feed = """
        <feed>
          <channel name="beta"><title>Beta</title><description>b</description><releases>
            <release><title>One</title><description>1</description><version>1.0.0</version><update url="https://updates.example/1.exe" /></release>
            <release><title>Three</title><description>3</description><version>2.1.0</version><update url="https://updates.example/3.exe" /></release>
            <release><title>Two</title><description>2</description><version>2.0.0</version><update url="https://updates.example/2.exe" /></release>
          </releases></channel>
          <channel><title>Default</title><description>d</description><releases>
            <release><title>Nine</title><description>9</description><version>9.0.0</version><update url="https://updates.example/9.exe" /></release>
          </releases></channel>
        </feed>
        """;

    [Fact]
    public async Task PicksTheNewestReleaseOfTheChannel()
    {
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The listener answers only the first request, sending the feed whatever the path; the
        // task is not awaited. The updater's request for feed.xml is that one request.
        _ = Task.Run(async () =>
        {
            var context = await listener.GetContextAsync();
            var body = Encoding.UTF8.GetBytes(Feed);
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        });

        var updater = new FlareUpdater($"http://127.0.0.1:{port}/feed.xml", "FlareTests", new HttpClient());
        // Beta holds 1.0.0, 2.1.0 and 2.0.0. Against 1.5, 2.1.0 is the highest even though it is
        // listed before 2.0.0, and the 9.0.0 of the unnamed channel must not be considered.
        var update = await updater.CheckForUpdate(new Version(1, 5), "beta");

        Assert.True(update.UpdateAvailable);
        Assert.Equal(new Version(2, 1, 0), update.Version);
        Assert.Equal("Three", update.Title);
        Assert.Equal("https://updates.example/3.exe", update.FilePath);
    }

    /// <summary>
    /// Port 0 lets the operating system pick a free loopback port. The socket is stopped at once so
    /// the HttpListener can bind that port.
    /// </summary>
    private static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }
}
