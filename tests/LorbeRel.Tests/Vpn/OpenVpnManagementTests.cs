/*
 * Drives the OpenVPN management driver against a loopback TCP listener that plays the openvpn
 * side, then checks the parser that sorts management-stream lines into error types. In the first
 * test, the fake server pushes hold and password prompts. It records every line the driver sends
 * until the password line arrives, and only then reports a connected state. The assertions
 * therefore cover both what was sent and the single state event raised.
 */
using System.Net;
using System.Net.Sockets;
using global::Liberation.Vpn.OpenVpn.Management;
using global::Liberation.Vpn.VPN;

namespace LorbeRel.Tests.Vpn;

public class OpenVpnManagementTests
{
    [Fact]
    public async Task ManagementClientReleasesHoldSendsCredentialsAndReportsConnected()
    {
        var port = new ManagementPortGenerator();
        // The generator's string form is parsed as the listening port, and the same generator
        // instance is passed to Run, so both sides use one port.
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(port.ToString()));
        listener.Start();
        var driver = new ManagementInterfaceDriver(
            new ResilientTcpManagementClient(new LoggingTcpManagementClient(new TcpManagementClient())),
            new ManagementStreamErrorsParser());
        var states = new List<(VpnState State, AssignedIpInformation Ip)>();
        driver.StateChanged += (state, ip) => states.Add((state, ip));

        // The openvpn side: asks for the hold release and the login, then reports the tunnel up.
        var openvpn = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            using var reader = new StreamReader(client.GetStream());
            using var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
            await writer.WriteLineAsync(">HOLD:Waiting for hold release:0");
            await writer.WriteLineAsync(">PASSWORD:Need 'Auth' username/password");
            var received = new List<string>();
            // Reading stops as soon as a line starting with password arrives; the connected state
            // is written only after that, so the state event cannot come before the credentials.
            while (!received.Any(l => l.StartsWith("password")))
            {
                received.Add(await reader.ReadLineAsync());
            }
            await writer.WriteLineAsync(">STATE:1700000000,CONNECTED,SUCCESS,10.8.0.2,203.0.113.1,1194,,");
            return received;
        });

        var run = driver.Run("127.0.0.1", port, "user", "pa\"ss", CancellationToken.None);
        var sent = await openvpn;
        // The test only completes if Run returns once the server task has disposed its client and
        // closed the stream.
        await run;
        listener.Stop();

        Assert.Contains("hold release", sent);
        Assert.Contains("username \"Auth\" \"user\"", sent);
        // The password pa"ss must go out inside the quoted argument with its inner quote escaped
        // by a backslash.
        Assert.Contains("password \"Auth\" \"pa\\\"ss\"", sent);
        // Exactly one state event is allowed, so the hold and password prompts must not raise any.
        var connected = Assert.Single(states);
        Assert.Equal(VpnState.Connected, connected.State);
        Assert.Equal(IPAddress.Parse("10.8.0.2"), connected.Ip.Ipv4Address);
    }

    [Fact]
    public void ErrorsParserTellsAuthenticationFromMissingAdapter()
    {
        var parser = new ManagementStreamErrorsParser();

        Assert.Equal(VpnErrorType.AuthenticationFailure, parser.Parse(">PASSWORD:Verification Failed: 'Auth'"));
        Assert.Equal(VpnErrorType.NotFound, parser.Parse(">FATAL:There are no TAP-Windows adapters on this system."));
        Assert.Equal(VpnErrorType.UnexpectedlyDroppedConnection, parser.Parse(">FATAL:Cannot resolve host address"));
        // An ordinary SUCCESS reply is not an error and yields null.
        Assert.Null(parser.Parse("SUCCESS: real-time state notification set to ON"));
    }
}
