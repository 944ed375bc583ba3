/*
 * Controls an upsell banner. On initialization it starts a visibility check without awaiting it,
 * and the banner is shown only when both the remote feature flag and the saved user setting allow
 * it. The download command fetches a URL from remote config and opens it in the browser. It
 * records an analytics click on success and a developer analytics error otherwise. Closing saves
 * the opt-out in app settings, hides the banner and records the close click, so a later visibility
 * check finds the setting off and leaves the banner hidden.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;
using FendaTo.Core.Interfaces;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.ViewModels.Upsell;

public class SailyBannerViewModel : Screen
{
    private readonly IBrowser _browser;
    private readonly IAppSettingsManager _settings;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IFeatureConfigFacade _featureConfig;

    public SailyBannerViewModel(
        ICommandFactory commandFactory,
        IBrowser browser,
        IRemoteConfigSettingsManager remoteConfig,
        IAppSettingsManager settings,
        IBridaLiaAnalytics analytics,
        IFeatureConfigFacade featureConfig,
        IDeveloperAnalytics developerAnalytics)
    {
        _browser = browser;
        _remoteConfig = remoteConfig;
        _settings = settings;
        _analytics = analytics;
        _featureConfig = featureConfig;
        _developerAnalytics = developerAnalytics;

        Close = commandFactory.Create(nameof(Close), CloseBanner);
        DownloadSaily = commandFactory.Create(nameof(DownloadSaily), OpenUrl);
    }

    public ICommand Close
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(Close));
        }
    }

    public ICommand DownloadSaily
    {
        get;
        private set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(DownloadSaily));
        }
    }

    /// <summary>
    /// Starts false and is set true only by ResolveVisibility, so the banner stays hidden while the
    /// check is in flight or when it fails.
    /// </summary>
    public bool IsVisible
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsVisible));
        }
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The result is not awaited, so initialization completes without waiting for the
        // feature-config call.
        ResolveVisibility().SafeIgnore();

        return base.OnInitializeAsync(cancellationToken);
    }

    private async Task ResolveVisibility()
    {
        bool isBannerEnabled = await _featureConfig.IsSailyBannerEnabled();
        // Both conditions must hold. The feature flag is awaited first, and the user's saved
        // choice is read from settings afterwards.
        if (_settings.Get().ShowUpsellSailyBanner && isBannerEnabled)
        {
            // The shown event is sent only when the banner actually becomes visible, not on every
            // initialization.
            _analytics.TabOrScreenShown(string.Empty, "saily_banner");
            IsVisible = true;
        }
    }

    private async Task OpenUrl(CancellationToken arg)
    {
        string url = await _remoteConfig.GetSailyDownloadUrl();
        // Open reports success as a boolean, and that result decides which analytics path runs
        // below.
        var urlOpened = await _browser.Open(url);
        if (urlOpened)
        {
            // Returning here keeps a successful open from also reporting the failure event.
            _analytics.ButtonClicked("saily_banner", "saily_banner_download");
            return;
        }

        // The failing URL is included in the developer event so the bad remote value can be seen.
        _developerAnalytics.SendDeveloperAnalyticsEvent($"Failed to open Saily url: {url}", LogLevel.Error);
    }

    private Task CloseBanner(CancellationToken arg)
    {
        // Persisting the flag keeps the banner closed on later initializations, because
        // ResolveVisibility checks this setting.
        _settings.Save(s => s.ShowUpsellSailyBanner = false);
        IsVisible = false;
        _analytics.ButtonClicked("saily_banner", "saily_banner_close");
        // All the work is synchronous, so a completed task is returned to satisfy the command's
        // async signature.
        return Task.CompletedTask;
    }
}
