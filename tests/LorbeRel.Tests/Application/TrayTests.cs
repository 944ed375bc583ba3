using Autofac;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using ConnectionStates = LorbeRel.Application.ViewModels.Connection.States;
using DashboardStates = LorbeRel.Application.ViewModels.Dashboard.Connection.States;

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
    /// The tray popup the app hosts (TrayPopupViewModel, as UIModule registers it with its connection
    /// card and the card's state screens): the card's Connect quick connects through the started
    /// service, and the card follows the service's answer (off Windows its refusal) back to its
    /// Disconnected screen. The popup's recents are TrayRecentsTests'; its other parts are not on this path,
    /// nor are the card's connected screens (they take WPF's timer, and off Windows the service never
    /// connects), which are absent here.
    /// </summary>
    [Fact]
    public async Task TrayPopupsConnectionCardQuickConnectsThroughTheServiceAndFollowsItsAnswer()
    {
        await using var app = await ConnectionTests.App.Start(register: b =>
        {
            var absent = new Autofac.Core.ResolvedParameter((p, c) => !c.IsRegistered(p.ParameterType), (_, _) => null!);
            foreach (var type in new[]
            {
                typeof(TrayPopupViewModel), typeof(TrayRecentsViewModel), typeof(RecentsViewModel), typeof(TrayDedicatedIPViewModel),
                typeof(TrayPopupAppControlsViewModel), typeof(LorbeRel.Application.ViewModels.Shell.ModularZones.Tray.TrayZone),
                typeof(LorbeRel.Application.ViewModels.Connection.ConnectionStateContainerViewModel),
                typeof(DashboardStates.DisconnectedWithTrustedNetworkViewModel), typeof(DashboardStates.PausedFromSpecialtyViewModel),
                typeof(ConnectionStates.Disconnected.PausedFromStandardViewModel), typeof(ConnectionStates.Connecting.FindingServerViewModel),
                typeof(ConnectionStates.Connecting.FindingServerOnAutoConnectViewModel), typeof(ConnectionStates.Connecting.ConnectingToStandardViewModel),
                typeof(ConnectionStates.Connecting.ConnectingToSpecialtyViewModel), typeof(ConnectionStates.Connecting.ConnectingToMeshnetViewModel),
                typeof(ConnectionStates.Connecting.AutoConnectingToStandardViewModel), typeof(ConnectionStates.Connecting.AutoConnectingToSpecialtyViewModel),
            })
            {
                b.RegisterType(type).AsSelf().AsImplementedInterfaces().WithParameter(absent).SingleInstance();
            }
            b.RegisterType<LorbeRel.Application.Commands.CommandFactory>().As<LorbeRel.Application.Commands.ICommandFactory>().SingleInstance();
            b.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
            // The translation provider's language-change events are WPF weak events.
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>());
            b.RegisterInstance(new WifiPrompt(false)).As<IAutoConnectOnUntrustedWifiMessageBoxes>();
        });
        var card = app.Container.Resolve<TrayPopupViewModel>().ConnectionStateContainerViewModel;
        var shown = new List<Type>();
        card.ActivationProcessed += (_, e) => { lock (shown) shown.Add(e.Item.GetType()); };
        await ((IActivate)card).ActivateAsync(CancellationToken.None);

        await ((DashboardStates.DisconnectedViewModel)card.ActiveItem).Connect();

        await app.Until(() => app.Errors.Count == 1 && app.Shown.LastOrDefault() == ConnectionStates.ConnectionState.Disconnected);
        Assert.Equal(new[] { "de7" }, app.ServiceConnects);
        await LorbeRel.Tests.Ipc.IpcTestWait.For(() => { lock (shown) return shown.Count > 2 && card.ActiveItem is DashboardStates.DisconnectedViewModel; });
        lock (shown) Assert.Contains(shown, t => t != typeof(DashboardStates.DisconnectedViewModel));
    }
}
