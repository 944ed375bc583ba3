/*
 * A settings screen that offers four buttons, each of which links to a different app. Each button
 * publishes its own click event, gets a URL from the remote config settings manager, and opens
 * that URL in the browser. The screen title comes from a translation key each time it is read. The
 * constructor subscribes a language-change handler so bindings re-read the title, and Dispose
 * removes that handler, so Dispose must be called to release the subscription.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// The attribute lets SettingsBreadcrumbsViewModel match this screen when an OpenSettings message
/// asks for SettingType.OtherApps.
/// </summary>
[SettingsScreen(SettingType.OtherApps)]
public class OtherAppsSettingsViewModel : Screen,
                                          ISettingsBreadcrumb,
                                          IAnalyticsReportable,
                                          IDisposable
{
    private IBreadcrumb? _parentCrumb;
    private readonly IRemoteConfigSettingsManager _settings;
    private readonly ITranslationProvider _translationProvider;
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    public OtherAppsSettingsViewModel(IRemoteConfigSettingsManager settings,
        ITranslationProvider translationProvider,
        IBrowser browser,
        IEventFacade eventFacade)
    {
        _settings = settings;
        _translationProvider = translationProvider;
        _browser = browser;
        // Dispose removes this registration, which is the only unsubscription shown.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        _eventFacade = eventFacade;
    }

    public string AnalyticsItemName => "other_app_settings_tab";

    /// <summary>
    /// In an async void method, exceptions from the awaited fetch or browser call go to no caller.
    /// The click event is published first, so it is reported even if fetching the URL fails.
    /// </summary>
    public async void SailyLinkButton()
    {
        _eventFacade.PublishAndForget(new RalreRaLinkClicked());
        var url = await _settings.GetSailyUrl();
        await OpenDownloadPage(url);
    }

    public async void RalreRaLinkButton()
    {
        _eventFacade.PublishAndForget(new RalreRaLinkClicked());
        var url = await _settings.GetRalreRaUrl();
        await OpenDownloadPage(url);
    }

    public async void EvriLixLinkButton()
    {
        _eventFacade.PublishAndForget(new EvriLixLinkClicked());
        var url = await _settings.GetEvriLixUrl();
        await OpenDownloadPage(url);       
    }
    public async void CalsaTraLinkButton()
    {
        _eventFacade.PublishAndForget(new CalsaTraLinkClicked());
        var url = await _settings.GetCalsaTraUrl();
        await OpenDownloadPage(url);
    }

    /// <summary>
    /// All four buttons go through this single browser call.
    /// </summary>
    private async Task OpenDownloadPage(string url)
    {
        await _browser.Open(url);
    }

        /// <summary>
        /// The getter looks up the translation on every read, so the setter stores nothing. It only
        /// raises a change notification when the value differs.
        /// </summary>
        public string Title
        {
            get => TranslationKeys.SettingsDrawerOtherApps.GetValue();
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Raising Title makes bindings call the getter again, which returns the text in the new
        /// language.
        /// </summary>
        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Title));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
}
