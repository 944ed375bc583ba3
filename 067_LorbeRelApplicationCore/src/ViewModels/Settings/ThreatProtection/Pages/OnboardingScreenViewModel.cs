/*
 * Backs the threat protection onboarding page with two actions. Continue publishes
 * ShowDisclaimerScreenMessage on the UI thread through the event facade and leaves navigation to
 * the handler of that message. LearnMore fetches the about URL from remote config, records a
 * button click carrying that URL, then opens it in the browser.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Pages;

public class OnboardingScreenViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _settingsManager;

    public OnboardingScreenViewModel(IEventFacade eventFacade,
        IThreatProtectionAnalytics analytics, IBrowser browser, IRemoteConfigSettingsManager settingsManager)
    {
        _eventFacade = eventFacade;
        _analytics = analytics;
        _browser = browser;
        _settingsManager = settingsManager;
    }

    public void Continue()
    {
        // The returned task is not awaited, so Continue returns before the message is handled.
        _eventFacade.PublishOnUIThreadAsync(new ShowDisclaimerScreenMessage());
    }

    public async Task LearnMore()
    {
        string url = await _settingsManager.GetThreatProtectionAboutUrl();
        // The click is recorded before the browser opens, so it is logged even if opening fails.
        _analytics.ButtonClicked(
            "threat_protection_disclaimer",
            "learn_more",
            url);
        await _browser.Open(url);
    }
}
