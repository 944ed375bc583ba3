/*
 * Reacts to three subscription click events by opening a browser on an account web page. Both
 * activation clicks first publish a follow-up event and record an analytics button click, then
 * open the checkout URL, while the manage click only opens the subscriptions page. Each URL is
 * read from remote configuration settings and passed through the TrustPass URL provider before it
 * is opened.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.TrustPass;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Settings;

namespace LorbeRel.Application.Core.Services.Membership;

public class MembershipHandler :
    IEventHandler<ActivateExpiredSubscriptionClicked>,
    IEventHandler<ActivateFreshSubscriptionClicked>,
    IEventHandler<ManageSubscriptionClicked>
{
    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;

    public MembershipHandler(IBrowser browser,
                             IRemoteConfigSettingsManager settingsManager,
                             ITrustPassUrlProvider trustPassUrlProvider,
                             IBridaLiaAnalytics analytics,
                             IEventFacade eventFacade)
    {
        _browser = browser;
        _settingsManager = settingsManager;
        _trustPassUrlProvider = trustPassUrlProvider;
        _analytics = analytics;
        _eventFacade = eventFacade;
    }

    public async Task Handle(ActivateExpiredSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        // The publish task goes to SafeIgnore instead of being awaited, so opening the browser
        // does not wait for it; the event and the analytics call come before any URL is fetched,
        // so they are recorded even if fetching fails.
        _eventFacade.Publish(new ExpiredAccountRenewShown()).SafeIgnore();
        _analytics.ButtonClicked("expired_sub_from_app", "renew_account");
        await _browser.Open(await GetCheckoutUcpUrl());
    }

    public async Task Handle(ActivateFreshSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        _eventFacade.Publish(new NeverSubscribedActivateClicked()).SafeIgnore();
        _analytics.ButtonClicked("never_subscribed_from_app", "choose_plan");
        await _browser.Open(await GetCheckoutUcpUrl());
    }

    public async Task Handle(ManageSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        await _browser.Open(await GetMySubscriptionsUrl());
    }

    /// <summary>
    /// Two steps in order: fetch the raw checkout URL from remote settings, then await the
    /// TrustPass-wrapped version and turn it into a string for the browser.
    /// </summary>
    private async Task<string> GetCheckoutUcpUrl()
    {
        var url = await _settingsManager.GetCheckoutUcpUrl();
        return (await _trustPassUrlProvider.GetUrlWithTrustPass(url)).ToString();
    }

    private async Task<string> GetMySubscriptionsUrl()
    {
        var url = await _settingsManager.GetMySubscriptionUrl();
        return (await _trustPassUrlProvider.GetUrlWithTrustPass(url)).ToString();
    }
}
