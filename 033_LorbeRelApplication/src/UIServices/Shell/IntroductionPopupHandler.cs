/*
 * Controls the one-time introduction popup on the dashboard. After an update,
 * AppLaunchedAfterUpdate copies the feature flag into the saved "enabled to show" setting.
 * TryShowIntroductionPopup then shows the modal only if that setting is on and the popup has not
 * been shown yet. Opening and closing are recorded in analytics, and the shown flag is saved after
 * the modal closes.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.ViewModels.Dashboard;
using LorbeRel.Application.ViewModels;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.UIServices.Shell;

internal class IntroductionPopupHandler : IIntroductionPopupHandler, IEventHandler<AppLaunchedAfterUpdate>
{
    private readonly IDialogService _dialogService;
    private readonly IAppSettingsManager _settings;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ICommandFactory _commandFactory;

    public IntroductionPopupHandler(IDialogService dialogService,
        IAppSettingsManager settings,
        IBridaLiaAnalytics analytics,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ICommandFactory commandFactory)
    {
        _dialogService = dialogService;
        _settings = settings;
        _analytics = analytics;
        _featureConfig = featureConfig;
        _commandFactory = commandFactory;
    }

    public async Task TryShowIntroductionPopup()
    {
        // Both conditions come from saved settings, so a popup that has been shown stays hidden
        // even if a later update turns the setting on again.
        if (!_settings.Get().IntroductionPopupWasShown && _settings.Get().IntroductionPopupEnabledToShow)
        {
            _analytics.TabOrScreenShown("dashboard_screen", "walkthrough");
            // The shown flag is saved only after the modal returns, so if ShowModal throws, the
            // popup can appear again on the next call.
            await _dialogService.ShowModal(new IntroducedUXChangesPopupViewModel(_commandFactory));
            // Sent however the modal was dismissed.
            _analytics.ButtonClicked("walkthrough_screen", "close");
            _settings.Save(settings => { settings.IntroductionPopupWasShown = true; });
        }
    }

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        UpdateIntroductionPopupSettings();
        return Task.CompletedTask;
    }

    public void UpdateIntroductionPopupSettings()
    {
        // The flag is read when Save runs the lambda. The setting is overwritten on every launch
        // after an update, including set to false when the flag is off.
        _settings.Save(settings => settings.IntroductionPopupEnabledToShow = _featureConfig.CurrentValue.IsDashboardV3IntroductionPopupEnabled);
    }
}
