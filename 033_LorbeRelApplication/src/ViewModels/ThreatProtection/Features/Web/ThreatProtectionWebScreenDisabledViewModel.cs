/*
 * Backs the web-protection screen shown while the feature is off, with four commands that each
 * open a help page in the browser. Every command follows the same order: it publishes a
 * user-journey click event without awaiting it, asks remote config for that topic's URL, then
 * awaits the browser opening that URL. The three injected services are only read, never replaced,
 * after construction.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Settings;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;

public class ThreatProtectionWebScreenDisabledViewModel : Screen
{
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly IEventFacade _eventFacade;

    public ThreatProtectionWebScreenDisabledViewModel(IBrowser browser, IRemoteConfigSettingsManager remoteConfig, IEventFacade eventFacade)
    {
        _browser = browser;
        _remoteConfig = remoteConfig;
        _eventFacade = eventFacade;
    }

    public async Task OpenLearnAboutMalwarePage()
    {
        // The publish task is discarded rather than awaited, so the URL lookup and the browser
        // opening do not wait on event delivery.
        _ = _eventFacade.Publish(new WebProtectionAboutMalwareHyperlinkClicked()).SafeIgnore();
        // The URL comes from remote config on each click rather than being cached, so a changed
        // config value is picked up by the next click.
        string url = await _remoteConfig.GetThreatProtectionWebAboutMalwareUrl();
        await _browser.Open(url);
    }
    
    public async Task OpenLearnAboutTrackersPage()
    {
        _ = _eventFacade.Publish(new WebProtectionAboutTrackersHyperlinkClicked()).SafeIgnore();
        string url = await _remoteConfig.GetThreatProtectionWebAboutTrackersUrl();
        await _browser.Open(url);
    }
    
    public async Task OpenLearnAboutAdsPage()
    {
        _ = _eventFacade.Publish(new WebProtectionAboutAdsHyperlinkClicked()).SafeIgnore();
        string url = await _remoteConfig.GetThreatProtectionWebAboutAdsUrl();
        await _browser.Open(url);
    }
    
    /// <summary>
    /// Same click-event, config lookup and browser sequence as the other three commands, for the
    /// trimmer topic.
    /// </summary>
    public async Task OpenLearnAboutTrimmerPage()
    {
        _ = _eventFacade.Publish(new WebProtectionAboutTrimmerHyperlinkClicked()).SafeIgnore();
        string url = await _remoteConfig.GetThreatProtectionWebAboutTrimmerUrl();
        await _browser.Open(url);
    }
}
