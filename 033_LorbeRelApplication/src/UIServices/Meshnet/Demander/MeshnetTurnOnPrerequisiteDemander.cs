/*
 * Decides whether turning on Meshnet first requires switching off threat protection features, and
 * switches them when the user agrees. QueryDemandApplies returns None unless post-quantum
 * cryptography is enabled both in feature config and in app settings, and the VPN is not
 * disconnected. If those hold, it maps which of the ad-and-tracker blocker and advanced browsing
 * protection are Enabled to a demand type. AgreeWithDemand re-queries instead of trusting an
 * earlier answer, sends the matching state changes, and always returns None. Disagreeing does
 * nothing.
 */
using System.Threading.Tasks;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.Meshnet.Demander;

public class MeshnetTurnOnPrerequisiteDemander : IMeshnetStartDemander
{
    private readonly IThreatProtectionStateMachine _threatProtectionStateMachine;
    private readonly IConnectionFeatureConfig _connectionFeatureConfig;
    private readonly IAppSettingsManager _appSettings;
    private readonly ILogger<MeshnetTurnOnPrerequisiteDemander> _logger;
    private readonly IQuerySource _querySource;

    public MeshnetTurnOnPrerequisiteDemander(IThreatProtectionStateMachine threatProtectionStateMachine,
        IConnectionFeatureConfig connectionFeatureConfig,
        IAppSettingsManager appSettings,
        ILogger<MeshnetTurnOnPrerequisiteDemander> logger,
        IQuerySource querySource)
    {
        _threatProtectionStateMachine = threatProtectionStateMachine;
        _connectionFeatureConfig = connectionFeatureConfig;
        _appSettings = appSettings;
        _logger = logger;
        _querySource = querySource;
    }

    public async Task<MeshnetDemandType> QueryDemandApplies()
    {
        // Any state other than Disconnected counts as started, so a connection still in progress
        // also qualifies.
        var vpnState = await _querySource.Query(new GetVpnConnectionState()).ConfigureAwait(false);
        var vpnConnectionStarted = vpnState != VpnState.Disconnected;

        // The demand applies only when the feature config flag and the user setting are both true.
        // If either is false, the method returns None before looking at the VPN or threat
        // protection states.
        if (!(await _connectionFeatureConfig.IsPostQuantumCryptographyEnabled() 
            && _appSettings.Get().PostQuantumCryptographyEnabled))
        {
            _logger.LogInformationForReport("Seamless configuration enabled. Ignoring demander...");
            return MeshnetDemandType.None;
        }

        if (!vpnConnectionStarted)
        {
            return MeshnetDemandType.None;
        }

        // The combined case is checked first so it wins over the single ones. For example, blocker
        // Enabled and browsing protection in any other state gives DisableAdBlocker. Neither
        // Enabled gives None.
        if (_threatProtectionStateMachine.AdAndTrackerBlockerState is ThreatProtectionFeatureState.Enabled &&
            _threatProtectionStateMachine.AdvancedBrowsingProtectionState is ThreatProtectionFeatureState.Enabled)
        {
            return MeshnetDemandType.DisableAdBlockerAndAdvancedSecurity;
        }

        if (_threatProtectionStateMachine.AdAndTrackerBlockerState is ThreatProtectionFeatureState.Enabled)
        {
            return MeshnetDemandType.DisableAdBlocker;
        }

        if (_threatProtectionStateMachine.AdvancedBrowsingProtectionState is ThreatProtectionFeatureState.Enabled)
        {
            return MeshnetDemandType.DisableAdvancedSecurity;
        }

        return MeshnetDemandType.None;
    }

    public async Task<MeshnetDemandType> AgreeWithDemand()
    {
        // Evaluated again at agreement time, so if the states changed since the user was asked,
        // only what still applies is switched, or nothing.
        switch (await QueryDemandApplies())
        {
            case MeshnetDemandType.DisableAdBlockerAndAdvancedSecurity:
                // Each feature goes through the state machine as its own action with
                // SwitchCurrentTo, forceTurnOn true and the ApplicationManagement trigger. The two
                // calls are awaited in sequence, blocker first.
                await _threatProtectionStateMachine.ExecuteStateChange(
                    new AdAndTrackerBlockerAction(),
                    ExecuteAction.SwitchCurrentTo,
                    forceTurnOn: true,
                    trigger: ThreatProtectionFeatureTrigger.ApplicationManagement);

                await _threatProtectionStateMachine.ExecuteStateChange(
                    new AdvancedBrowsingProtectionAction(),
                    ExecuteAction.SwitchCurrentTo,
                    forceTurnOn: true,
                    trigger: ThreatProtectionFeatureTrigger.ApplicationManagement);

                break;

            case MeshnetDemandType.DisableAdBlocker:
                await _threatProtectionStateMachine.ExecuteStateChange(
                    new AdAndTrackerBlockerAction(),
                    ExecuteAction.SwitchCurrentTo,
                    forceTurnOn: true,
                    trigger: ThreatProtectionFeatureTrigger.ApplicationManagement);
                break;

            case MeshnetDemandType.DisableAdvancedSecurity:
                await _threatProtectionStateMachine.ExecuteStateChange(
                    new AdvancedBrowsingProtectionAction(),
                    ExecuteAction.SwitchCurrentTo,
                    forceTurnOn: true,
                    trigger: ThreatProtectionFeatureTrigger.ApplicationManagement);
                break;
        }

        // Returns None for every branch, including when no demand applied and the switch matched
        // no case.
        return MeshnetDemandType.None;
    }

    public Task DisagreeWithDemand() => Task.CompletedTask;

    /// <summary>
    /// Fixed priority of 0 among Meshnet start demanders.
    /// </summary>
    public int Priority => 0;
}
