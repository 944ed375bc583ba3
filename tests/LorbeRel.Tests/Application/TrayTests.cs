using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Tests.Application;

public class TrayTests
{
    // The untrusted Wi-Fi prompt is a WPF dialog: it answers as the user would.
    public sealed class WifiPrompt(bool keepAutoConnect) : IAutoConnectOnUntrustedWifiMessageBoxes
    {
        public Task<bool> ShowDisableAutoConnectOnUntrustedMessage(ConnectionSource? formReference = null) => Task.FromResult(keepAutoConnect);
        public Task<PauseAutoConnectAnswer> AskToPauseAutoConnect(ConnectionSource? formReference = null) => Task.FromResult(default(PauseAutoConnectAnswer));
        public void PauseAutoConnect() { }
    }

    private static (ConnectionTests.App App, TrayPopupConnectButtonViewModel Button) Tray(bool keepAutoConnect = false)
    {
        var app = new ConnectionTests.App();
        var button = new TrayPopupConnectButtonViewModel(app.Events, app.Ui, app.User, new ConnectionTests.NoAnalytics(), new WifiPrompt(keepAutoConnect));
        app.Events.Handlers.Add(button);
        return (app, button);
    }

    [Fact]
    public async Task TrayButtonQuickConnectsAndThenDisconnectsThroughTheService()
    {
        var (app, button) = Tray();

        await button.Connect();
        var sent = Assert.Single(app.Service.Connects);
        Assert.Equal(VpnState.Connecting, button.VpnState);

        await app.ServiceReports(VpnState.Connected, sent.ServerDescription);
        Assert.Equal(VpnState.Connected, button.VpnState);

        await button.Connect();
        Assert.Equal(1, app.Service.Disconnects);
        Assert.Single(app.Service.Connects);
    }

    [Fact]
    public async Task KeepingAutoConnectAtThePromptLeavesTheConnectionUp()
    {
        var (app, button) = Tray(keepAutoConnect: true);
        await button.Connect();

        await button.Connect();

        Assert.Equal(0, app.Service.Disconnects);
        Assert.Equal(VpnState.Connecting, button.VpnState);
    }
}
