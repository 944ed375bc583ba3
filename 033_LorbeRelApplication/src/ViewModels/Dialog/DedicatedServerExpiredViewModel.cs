/*
 * Backs the notice that a dedicated server has expired. Activation publishes a screen analytics
 * event, and every command first publishes a fire-and-forget button event tagged
 * dedicated_server_expired_dialog. The buy path reads the configured upsell URL from the options
 * monitor, adds a trust pass through the provider, localizes the result and opens it in the
 * browser, then closes the dialog.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.ViewModels.Dialog;

public class DedicatedServerExpiredViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly ILocalizedUrlProvider _localizedUrlProvider;
    /// <summary>
    /// Because this is an options monitor, the upsell URL is read at click time and reflects
    /// configuration changes made after construction.
    /// </summary>
    private readonly IOptionsMonitor<DedicatedServerSettings> _dedicatedServerSettings;

    public DedicatedServerExpiredViewModel(
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IBrowser browser,
        ITrustPassUrlProvider trustPassUrlProvider,
        ILocalizedUrlProvider localizedUrlProvider,
        IOptionsMonitor<DedicatedServerSettings> dedicatedServerSettings,
        bool wasReconnected)
    {
        _eventFacade = eventFacade;
        _browser = browser;
        _trustPassUrlProvider = trustPassUrlProvider;
        _localizedUrlProvider = localizedUrlProvider;
        _dedicatedServerSettings = dedicatedServerSettings;
        WasReconnected = wasReconnected;

        GetDedicatedServerCommand = commandFactory.Create(nameof(GetDedicatedServerCommand), GetDedicatedServer);
        GotItCommand = commandFactory.Create(nameof(GotItCommand), GotIt);
        CloseCommand = commandFactory.Create(nameof(CloseCommand), Close);
    }

    public bool WasReconnected { get; }

    public IAsyncRelayCommand GetDedicatedServerCommand { get; }

    public IAsyncRelayCommand GotItCommand { get; }

    public IAsyncRelayCommand CloseCommand { get; }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Screen, "dedicated_server_expired_dialog"),
            cancellationToken);

        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Order matters: the trust-pass call is awaited first because localization works on its
    /// result, and the browser opens before TryCloseAsync. An exception from any of these awaited
    /// steps skips the close.
    /// </summary>
    private async Task GetDedicatedServer(CancellationToken ct)
    {
        PublishButtonClick("get_dedicated_server");

        var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(_dedicatedServerSettings.CurrentValue.DedicatedServerUpsellUrl);
        var localizedUrl = _localizedUrlProvider.Localize(trustPassUrl);

        await _browser.Open(localizedUrl.ToString());
        await TryCloseAsync();
    }

    private async Task GotIt(CancellationToken ct)
    {
        PublishButtonClick("got_it");
        await TryCloseAsync();
    }

    /// <summary>
    /// Only records the click and returns a completed task; it does not call TryCloseAsync.
    /// </summary>
    private Task Close(CancellationToken ct)
    {
        PublishButtonClick("close");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Not awaited, so the caller carries on at once; the dialog name is the same for every button.
    /// </summary>
    private void PublishButtonClick(string itemName)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, itemName, "dedicated_server_expired_dialog"));
    }
}
