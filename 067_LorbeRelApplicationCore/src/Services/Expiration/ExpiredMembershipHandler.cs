/*
 * Handles two bus messages, one for an expired account and one for an account that never
 * subscribed. Each handler raises its own notification event and then opens the checkout URL in
 * the browser. Both share one private helper that reads that URL from the remote config settings
 * and passes it through the trust-pass provider before it is opened.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Messages.Payments;
using LorbeRel.Core.Models.Notifications.Popups;

namespace LorbeRel.Application.Core.Services.Expiration;

public class ExpiredMembershipHandler : IHandle<ShowExpiredSubscribingFlowMessage>, IHandle<ShowNeverSubscribedSubscribingFlowMessage>
{
    private readonly IMessagingBus _messagingBus;
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;

    public ExpiredMembershipHandler(IMessagingBus messagingBus, IBrowser browser, IRemoteConfigSettingsManager settingsManager, ITrustPassUrlProvider trustPassUrlProvider)
    {
        _messagingBus = messagingBus;
        _browser = browser;
        _settingsManager = settingsManager;
        _trustPassUrlProvider = trustPassUrlProvider;
    }

    public async Task HandleAsync(ShowExpiredSubscribingFlowMessage message, CancellationToken cancellationToken = default)
    {
        // The notification is raised before the URL is fetched, so it still goes out if getting or
        // opening the URL fails later.
        _messagingBus.RaiseEvent(new ExpiredAccountRenewNotification());

        await _browser.Open((await GetCheckoutUcpUrl()));
    }

    public async Task HandleAsync(ShowNeverSubscribedSubscribingFlowMessage message, CancellationToken cancellationToken = default)
    {
        _messagingBus.RaiseEvent(new NeverSubscribedActivateClickedNotification());

        await _browser.Open((await GetCheckoutUcpUrl()));
    }

    /// <summary>
    /// The two awaits run in order: first the raw URL from settings, then the trust-pass provider's
    /// result for it, turned into a string with ToString for the browser.
    /// </summary>
    private async Task<string> GetCheckoutUcpUrl()
    {
        var checkoutUcpUrl = await _settingsManager.GetCheckoutUcpUrl();

        return (await _trustPassUrlProvider.GetUrlWithTrustPass(checkoutUcpUrl)).ToString();
    }
}
