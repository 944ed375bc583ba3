/*
 * Backs the settings screen for the internet-wide kill switch. It loads the stored flag on
 * activation, and when the user flips the toggle it either undoes the flip or stores the new
 * value. The flip is undone when the compatibility service disallows use while turning on, or when
 * a confirmation is needed and not given. The main text picks a translation key from the feature
 * config. That text is re-announced on each language change through a handler attached in the
 * constructor and detached in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Connection.Extensions;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

public class InternetKillSwitchSettingsViewModel : Screen, IDisposable
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IKillSwitchCompatibilityService _killSwitchCompatibilityService;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly INavigator _navigator;
    private readonly ILogger<InternetKillSwitchSettingsViewModel> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly ITranslationProvider _translationProvider;

    private bool _internetKillSwitchEnabled;

    public InternetKillSwitchSettingsViewModel(
        IKillSwitchSettingsManager killSwitchSettingsManager,
        IKillSwitchCompatibilityService killSwitchCompatibilityService,
        IEventFacade eventFacade,
        IMessageBoxesHandler messageBoxesHandler,
        ICommandFactory commandFactory,
        INavigator navigator,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        ITranslationProvider translationProvider,
        ILogger<InternetKillSwitchSettingsViewModel> logger)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _killSwitchCompatibilityService = killSwitchCompatibilityService;
        _messageBoxesHandler = messageBoxesHandler;
        _navigator = navigator;
        _logger = logger;
        _eventFacade = eventFacade;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _translationProvider = translationProvider;
        OpenConnectionSettingsCommand = commandFactory.Create(nameof(OpenConnectionSettings), OpenConnectionSettings);

        // Dispose detaches this same handler; without that call the provider keeps invoking it for
        // this instance.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public bool InternetKillSwitchEnabled
    {
        get => _internetKillSwitchEnabled;
        set
        {
            if (_internetKillSwitchEnabled == value)
            {
                return;
            }

            _internetKillSwitchEnabled = value;
            NotifyOfPropertyChange(nameof(InternetKillSwitchEnabled));
        }
    }

    public IAsyncRelayCommand OpenConnectionSettingsCommand { get; }

    /// <summary>
    /// Lite disabled selects KillSwitchInformationL; lite enabled selects KillSwitchMainText.
    /// CurrentValue is read on every get, so a config change appears after the next notification
    /// for this property.
    /// </summary>
    public string KillSwitchMainText => !_lorbeRelFeatureConfig.CurrentValue.IsKillSwitchLiteEnabled
        ? TranslationKeys.KillSwitchInformationL.GetEnumValue()
        : TranslationKeys.KillSwitchMainText.GetEnumValue();

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The stored flag is assigned before base activation runs.
        InternetKillSwitchEnabled = await _killSwitchSettingsManager.GetInternetKillSwitchEnabled();

        await base.OnActivateAsync(cancellationToken);
    }

    public async Task ToggleInternetKillSwitch()
    {
        // Here true means the flip is undone without saving. Turning on while the service
        // disallows use gives true with no dialog; otherwise ShouldShowConfirmationDialog decides.
        // Turning off leaves both checks false, so the off state is always saved.
        var shouldShowDialog =
            !await _killSwitchCompatibilityService.UserIsAllowedToUse()
            && InternetKillSwitchEnabled;

        if (!shouldShowDialog)
        {
            shouldShowDialog = await ShouldShowConfirmationDialog();
        }

        if (shouldShowDialog)
        {
            // Setting the property raises change notification, so the bound toggle flips back.
            InternetKillSwitchEnabled = false;
            return;
        }

        // The store call runs on a thread-pool thread and is awaited before the log entry and the
        // fire-and-forget resubscribe message.
        await Task.Run(() => _killSwitchSettingsManager.SetInternetKillSwitch(InternetKillSwitchEnabled));
        _logger.LogUserJourneyEvent(InternetKillSwitchEnabled
            ? "InternetKillSwitchToggledOn"
            : "InternetKillSwitchToggledOff");

        _eventFacade.PublishAndForget(new NotificationCenterResubscribed());
    }

    private Task OpenConnectionSettings(CancellationToken token)
    {
        return _navigator.NavigateToConnectionSettings(token);
    }

    private async Task<bool> ShouldShowConfirmationDialog()
    {
        // The dialog is asked only when lite is off and the toggle is on. Choosing Continue makes
        // this return false, so the value is saved; Cancel or a null result returns true.
        var shouldShowDialog = !_lorbeRelFeatureConfig.CurrentValue.IsKillSwitchLiteEnabled && InternetKillSwitchEnabled;
        if (shouldShowDialog)
        {
            shouldShowDialog = !await ConfirmKillSwitchPreference();
        }

        return shouldShowDialog;
    }

    private async Task<bool> ConfirmKillSwitchPreference()
    {
        // A null dialog result falls back to false, which counts as not confirmed.
        return await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.MissingPermissionsTitle.GetEnumValue(),
                TranslationKeys.MissingPermissionsDraContentKiBody.GetEnumValue(),
                TranslationKeys.Continue.GetEnumValue(),
                TranslationKeys.NoCaps.GetEnumValue()) ?? false;
    }

    private void HandleLanguageChanged(object sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(KillSwitchMainText));
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
