/*
 * Presents the internet kill switch as an onboarding feature that starts checked and, on Save,
 * turns the kill switch on only if it is still checked.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared.Extensions.Autofac;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterSingleton]
public class KillSwitchOnboardingFeature : PropertyChangedBase, IOnboardingFeature
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private bool _isChecked;

    public KillSwitchOnboardingFeature(IKillSwitchSettingsManager killSwitchSettingsManager)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        // Weight 2 places this after weight-0 features, because OnboardingFeatureEnabler saves
        // groups in ascending weight order.
        Weight = 2;
        _isChecked = true;
    }

    public int Weight { get; }
    public bool AllowsAnimation => _isChecked;
    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked == value)
            {
                return;
            }

            Set(ref _isChecked, value);
            NotifyOfPropertyChange();
        }
    }

    public bool IsEnabled { get; }

    public async Task Save()
    {
        // An unchecked box writes nothing, so any existing kill-switch setting is left unchanged
        // rather than turned off.
        if (!IsChecked)
        {
            return;
        }

        await _killSwitchSettingsManager.SetInternetKillSwitch(IsChecked);
    }
}
