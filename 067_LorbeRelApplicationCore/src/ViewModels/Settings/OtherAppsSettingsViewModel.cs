/*
 * Backs the Other apps settings page. Each of three link buttons fetches a download URL from
 * remote config, asks the shell to open it in a browser and reports the click with that app's
 * analytics action. Title is translated on every read and raised again when the language changes.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings;

[SettingsPage(SettingType.OtherApps)]
public class OtherAppsSettingsViewModel : Screen, ISettingsBreadcrumb, IAnalyticsReportable
{
    private readonly IEventFacade _eventFacade;
    private readonly IAnalyticsClient _analyticsClient;
    private readonly IRemoteConfigSettingsManager _settings;
    private readonly ITranslationProvider _translationProvider;

    public IBreadcrumb? ParentCrumb { get; set; }

    public OtherAppsSettingsViewModel(IEventFacade eventFacade, IRemoteConfigSettingsManager settings, IAnalyticsClient analyticsClient, ITranslationProvider translationProvider)
    {
        _eventFacade = eventFacade;
        _settings = settings;
        _analyticsClient = analyticsClient;
        _translationProvider = translationProvider;

        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Title));
        });
    }

    public string AnalyticsItemName => "other_app_settings_tab";

    /// <summary>
    /// Because this is async void, the UI action completes for its caller at the first await, and
    /// nothing awaits the URL fetch or observes its exceptions.
    /// </summary>
    public async void RalreRaLinkButton()
    {
        OpenDownloadPage(await _settings.GetRalreRaUrl(), AnalyticsConsts.OtherApps.RalreraAction);
    }

    public async void EvriLixLinkButton()
    {
        OpenDownloadPage(await _settings.GetEvriLixUrl(), AnalyticsConsts.OtherApps.EvriLixAction);
    }

    public async void MelranexLayerLinkButton()
    {
        OpenDownloadPage(await _settings.GetMelranexLayerUrl(), AnalyticsConsts.OtherApps.MelranexLayerAction);
    }

    /// <summary>
    /// This is also async void, so the link handlers finish before the browser message is
    /// published. The analytics trigger runs only after that publish completes, and its result is
    /// not awaited.
    /// </summary>
    private async void OpenDownloadPage(string url, string analyticsAction)
    {
        await _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(url), nameof(OpenDownloadPage));
        _analyticsClient.TriggerEvent(new AnalyticsParameters(AnalyticsConsts.Buttons.ButtonName, analyticsAction));
    }

    /// <summary>
    /// The getter translates on every read, and the empty setter discards any assignment.
    /// </summary>
    public string Title
    {
        get => TranslationKeys.MenuOtherApps.GetValue();
        set { }
    }
}
