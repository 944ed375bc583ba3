/*
 * Onboarding option for the internet kill switch, checked at first when the feature config enables
 * the lite kill switch. Each change to the checkbox publishes an analytics toggle event. Saving
 * turns the kill switch on only when the box is checked, and the weight of 2 places it in its own
 * save group apart from zero-weight features.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.OldOnboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Options;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup.Features;

public class KillSwitchOldOnboardingFeature : PropertyChangedBase, IOldOnboardingFeature
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IEventFacade _eventFacade;
    private bool _isChecked;

    public KillSwitchOldOnboardingFeature(IKillSwitchSettingsManager killSwitchSettingsManager,
        IEventFacade eventFacade,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _eventFacade = eventFacade;
        // Read once at construction, so later config changes do not update the checkbox.
        _isChecked = lorbeRelFeatureConfig.CurrentValue.IsKillSwitchLiteEnabled;

        Weight = 2;
    }

    public int Weight { get; }
    public bool AllowsAnimation => _isChecked;

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value) return;
            Set(ref _isChecked, value);
            // Runs after the field is updated, so the event reports the new state, "turn_on" or
            // "turn_off".
            OnKillSwitchToggled();
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabled { get; }

    public async Task Save()
    {
        // An unchecked box leaves the current kill switch setting as it is rather than switching
        // it off.
        if (!IsChecked) return;
        await _killSwitchSettingsManager.SetInternetKillSwitch(IsChecked);
    }

    private void OnKillSwitchToggled()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Toggle,
            "onboarding_killswitch_toggle",
            "onboarding_express_setup",
            IsChecked ? "turn_on" : "turn_off"));
    }
}
