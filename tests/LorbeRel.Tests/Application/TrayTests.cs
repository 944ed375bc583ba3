using Autofac;
using LorbeRel.Application.Core.ViewModels.Tray;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class TrayTests
{
    // The untrusted Wi-Fi prompt is a WPF dialog: it answers as the user would.
    public sealed class WifiPrompt(bool keepAutoConnect) : IAutoConnectOnUntrustedWifiMessageBoxes
    {
        public Task<bool> ShowDisableAutoConnectOnUntrustedMessage(ConnectionSource? formReference = null) => Task.FromResult(keepAutoConnect);
        public Task<PauseAutoConnectAnswer> AskToPauseAutoConnect(ConnectionSource? formReference = null) => Task.FromResult(default(PauseAutoConnectAnswer));
        public void PauseAutoConnect() { }
    }

    /// <summary>
    /// The tray popup's connect button quick connects through the started service; the service's
    /// answer (off Windows its refusal) comes back to the button's state.
    /// </summary>
    [Fact]
    public async Task TrayButtonQuickConnectsThroughTheServiceAndFollowsItsAnswer()
    {
        await using var app = await ConnectionTests.App.Start(register: b =>
        {
            b.RegisterType<TrayPopupConnectButtonViewModel>().AsSelf().AsImplementedInterfaces().SingleInstance();
            b.RegisterInstance(new WifiPrompt(false)).As<IAutoConnectOnUntrustedWifiMessageBoxes>();
        });
        var button = app.Container.Resolve<TrayPopupConnectButtonViewModel>();

        await button.Connect();

        await app.Until(() => app.Errors.Count == 1 && button.VpnState == VpnState.Disconnected);
        Assert.Equal(new[] { "de7" }, app.ServiceConnects);
    }
}
