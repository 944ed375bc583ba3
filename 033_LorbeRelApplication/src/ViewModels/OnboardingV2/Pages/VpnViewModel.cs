/*
 * Onboarding page for the VPN feature that starts enabled. When preferences are applied, it turns
 * on auto-connect for all types and then the kill switch.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.OnboardingV2.Pages;

public class VpnViewModel : Screen, IOnboardingPage, IAcceptAware
{
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private bool _isEnabled;

    public VpnViewModel(
        IAutoConnectPersistedSettings autoConnectSettings,
        IKillSwitchSettingsManager killSwitchSettingsManager)
    {
        _autoConnectSettings = autoConnectSettings;
        _killSwitchSettingsManager = killSwitchSettingsManager;
        // The page defaults to opted in, so ApplyFeaturePreferences writes settings unless
        // IsEnabled is set to false first.
        IsEnabled = true;
    }

    /// <inheritdoc />
    public string Title => "VpnPageViewModel";

    /// <inheritdoc />
    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;

            NotifyOfPropertyChange();
        }
    }

    /// <inheritdoc />
    public OnboardingFeature Feature => OnboardingFeature.Vpn;

    /// <inheritdoc />
    public async Task ApplyFeaturePreferences()
    {
        // A disabled page leaves both settings untouched.
        if (!IsEnabled)
        {
            return;
        }

        // Each setting is awaited in turn, auto-connect first, so an exception from it stops the
        // kill switch from being set.
        await _autoConnectSettings.SetSelectedAutoConnectTypes([AutoConnectType.All], "Onboarding");
        await _killSwitchSettingsManager.SetKillSwitch(true);
    }
}
