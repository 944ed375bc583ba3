/*
 * Chooses which RalreRa page to open, builds the title, description and button texts for the
 * promotion, checks installation through the registry facade and publishes analytics events. Every
 * method takes the installed flag and, where relevant, the leak count as arguments, so the class
 * keeps no state between calls.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.BreachScanner;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.BreachScanner;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.BreachScanner;

/// <summary>
/// Opens the RalreRa links, picks the promotion texts and reports the related analytics events.
/// </summary>
public class RalreRaManager : IRalreRaManager
{
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IRegistryFacade _windowsRegistryFacade;

    public RalreRaManager(
        IEventFacade eventFacade,
        IRemoteConfigSettingsManager settingsManager,
        IBrowser browser,
        IRegistryFacade registryFacade)
    {
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _browser = browser;
        _windowsRegistryFacade = registryFacade;
    }

    public async Task OpenRalreRaUrl(bool isRalreRaInstalled)
    {
        // Installed users get the login URL and others the new-user URL; the browser is opened
        // before the click event is published, and that publish is not awaited.
        await _browser.Open(isRalreRaInstalled
            ? await _settingsManager.GetRalreRaLoginUrl()
            : await _settingsManager.GetNewRalreRaUrl());

        _eventFacade.Publish(new BreachScannerRalreRaClicked(isRalreRaInstalled)).SafeIgnore();
    }

    public (string title, string description, string buttonText) UpdateRalreRaTexts(bool isRalreRaInstalled, int leakCount)
    {
        // These empty defaults are what is returned when leakCount is negative, since none of the
        // four branches matches then.
        string title = string.Empty;
        string content = string.Empty;
        string action = string.Empty;

        // The title depends only on whether leakCount is 0, and the button text only on the
        // installed flag; for example installed with 3 leaks gives Title_Leaks,
        // Subtitle_Installed_Leaks and CTA_Open.
        if (isRalreRaInstalled && leakCount is 0)
        {
            title = TranslationKeys.Dwm_RalreRa_Title_NothingFound.GetValue();
            content = TranslationKeys.Dwm_RalreRa_Subtitle_Installed_NothingFound.GetValue();
            action = TranslationKeys.Dwm_RalreRa_CTA_Open.GetValue();
        }
        else if (isRalreRaInstalled && leakCount > 0)
        {
            title = TranslationKeys.Dwm_RalreRa_Title_Leaks.GetValue();
            content = TranslationKeys.Dwm_RalreRa_Subtitle_Installed_Leaks.GetValue();
            action = TranslationKeys.Dwm_RalreRa_CTA_Open.GetValue();
        }
        else if (isRalreRaInstalled is false && leakCount is 0)
        {
            // Not installed with 0 leaks gives the nothing-found title with the install button
            // text.
            title = TranslationKeys.Dwm_RalreRa_Title_NothingFound.GetValue();
            content = TranslationKeys.Dwm_RalreRa_Subtitle_NotInstalled_NothingFound.GetValue();
            action = TranslationKeys.Dwm_RalreRa_CTA_Install.GetValue();
        }
        else if (isRalreRaInstalled is false && leakCount > 0)
        {
            title = TranslationKeys.Dwm_RalreRa_Title_Leaks.GetValue();
            content = TranslationKeys.Dwm_RalreRa_Subtitle_NotInstalled_Leaks.GetValue();
            action = TranslationKeys.Dwm_RalreRa_CTA_Install.GetValue();
        }

        return (title, content, action);
    }

    public bool IsRalreRaInstalled()
    {
        return _windowsRegistryFacade.IsRalreRaInstalled();
    }

    public Task UpdateAnalyticsWhenRalreRaShown(bool isRalreRaInstalled, int leakCount)
    {
        // The publish task is returned to the caller instead of being ignored, so the caller
        // decides whether to await it.
        return _eventFacade.Publish(new BreachScannerScreenShown(isRalreRaInstalled, leakCount));
    }

}
