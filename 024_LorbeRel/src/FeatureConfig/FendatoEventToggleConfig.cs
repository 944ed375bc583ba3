/*
 * Answers, for each category of analytics event, whether that category is switched on, by reading
 * one boolean key from the injected feature configuration. Each method is a single awaited
 * GetValue call with its own FeatureConfigConsts key and the caller's cancellation token. The only
 * state is the configuration reference, so the methods can be called in any order and any number
 * of times.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig;

public class FendatoEventToggleConfig : IFendatoEventToggleConfig
{
    /// <summary>
    /// Shared reader behind every toggle; it is set once in the constructor and never replaced.
    /// </summary>
    private readonly IFeatureConfig _featureConfig;

    /// <summary>
    /// Only stores the reference, with no null check, so a null argument shows up as a
    /// NullReferenceException on the first toggle call, not here.
    /// </summary>
    public FendatoEventToggleConfig(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }
        
    /// <summary>
    /// The eleven toggles from here through ServerSpeedRatingEventsEnabled pass true as the default
    /// value to GetValue, so these event groups read as on unless the configuration yields false.
    /// </summary>
    public async Task<bool> AppEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.AppEventsEnabled, ct, true);
    }
        
    public async Task<bool> LoginEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.LoginEventsEnabled, ct, true);
    }
        
    public async Task<bool> LogoutEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.LogoutEventsEnabled, ct, true);
    }
        
    public async Task<bool> SignUpEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.SignUpEventsEnabled, ct, true);
    }
        
    public async Task<bool> ConnectEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.ConnectEventsEnabled, ct, true);
    }
        
    public async Task<bool> ApiCallsEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.ApiCallsEventsEnabled, ct, true);
    }
        
    public async Task<bool> SettingsEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.SettingsEventsEnabled, ct, true);
    }
        
    public async Task<bool> DeprecationEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.DeprecationEventsEnabled, ct, true);
    }
        
    public async Task<bool> MaintenanceEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MaintenanceEventsEnabled, ct, true);
    }
        
    public async Task<bool> ServiceFailureEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.ServiceFailureEventsEnabled, ct, true);
    }
        
    public async Task<bool> ServerSpeedRatingEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.ServerSpeedRatingEventsEnabled, ct, true);
    }
        
    /// <summary>
    /// From here to the end the default passed is false, so crash reporting and the meshnet
    /// onboarding, notification center, troubleshooter and uptime event groups read as off unless
    /// the configuration turns them on.
    /// </summary>
    public async Task<bool> IsMooseCrashReportingEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MooseCrashReportingEnabled, ct,false);
    }
    
    public async Task<bool> MeshnetOnBoardingEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.MeshnetOnBoardingEventsEnabled, ct,false);
    }
        
    public async Task<bool> NotificationCenterEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.NotificationCenterEventsEnabled, ct,false);
    }
        
    public async Task<bool> TroubleshooterEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.TroubleshooterEventsEnabled, ct,false);
    }

    public async Task<bool> UptimeEventsEnabled(CancellationToken ct = default)
    {
        return await _featureConfig.GetValue(FeatureConfigConsts.UptimeEventsEnabled, ct,false);
    }
}
