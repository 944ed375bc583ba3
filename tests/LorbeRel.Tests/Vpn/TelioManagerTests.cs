/*
 * Tests Telio pieces that work without the native library. A connect that cannot load the library
 * reports NotFound and ends Disconnected. An invalid-key result maps to an authentication failure.
 * A client route whose add command failed is added again on the next call.
 */
using DraviRel.Telio;
using DraviRel.Telio.Results;
using DraviRel.Telio.TelioResults;
using global::Liberation.Vpn.Telio;
using global::Liberation.Vpn.Telio.Handlers;
using global::Liberation.Vpn.Telio.Management;
using global::Liberation.Vpn.VPN;

namespace LorbeRel.Tests.Vpn;

public class TelioManagerTests
{
    [Fact]
    public async Task ConnectWithoutTheNativeLibraryReportsNotFoundAndEndsDisconnected()
    {
        // The same queue and analytics instances are given to both TelioBase and TelioManager.
        var queue = new TelioMessageQueue();
        var analytics = new TelioAnalytics();
        var telioBase = new TelioBase(queue, analytics, () => false, () => false);
        var manager = new TelioManager(new TelioConnector(telioBase, new HandleNetworkManagementErrors()),
            new HandleTelioErrors(), queue, analytics);
        VpnErrorOccuredEventArgs error = null;
        manager.ErrorOccured += (_, e) => error = e;

        await manager.Connect(new VpnConnection("[Interface]\nPrivateKey = k\nAddress = 10.5.0.2/32"), CancellationToken.None);

        // error is set only by the ErrorOccured handler, so the connect must raise the event for
        // this line to pass.
        Assert.Equal(VpnErrorType.NotFound, error.Error.ErrorType);
        Assert.Equal(VpnState.Disconnected, manager.Status.State);
    }

    [Fact]
    public async Task RejectedKeyIsAnAuthenticationFailure()
    {
        // ValidateTelioCall turns the ResInvalidKey result into a ResultException.
        var rejected = await Assert.ThrowsAsync<ResultException>(() => Task.FromResult(TelioResult.ResInvalidKey).ValidateTelioCall("Start"));

        Assert.Equal(VpnErrorType.AuthenticationFailure, new HandleTelioErrors().Handle(rejected, "").ErrorType);
    }

    [Fact]
    public async Task ClientWhoseRouteFailedIsAddedAgainOnTheNextCall()
    {
        // The route command here rejects the Windows syntax, so each add fails.
        var commands = new List<string>();
        // Each command the runner logs is captured in commands.
        var routes = new AutoCleanupRouteManager(new NetworkManagement(new CommandRunner(
            new DraviRel.Telio.Common.TelioLogging { LogAction = (_, m) => commands.Add(m) })), "10.5.0.1", "255.255.255.255");

        await routes.SetClientRoutes(new[] { "10.5.0.2" });
        await routes.SetClientRoutes(new[] { "10.5.0.2" });

        Assert.Equal(2, commands.Count(c => c.Contains("route ADD 10.5.0.2 ")));
    }
}
