/*
 * Requires threat protection to be turned off before meshnet starts whenever the VPN is connected
 * and threat protection is not disabled. QueryDemandApplies reports that case as
 * TurnOffThreatProtection and otherwise as Nothing, and AgreeWithDemand checks again before
 * stopping the feature. Its Priority is 0, against 1 for the reconnect-and-protocol demander.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Core.Services.MeshNet.Demander;

public class MeshnetTurnOnPrerequisiteDemander : IMeshnetStartDemander
{
    private readonly IUiVpnConnection _vpnConnection;
    private readonly IThreatProtectionInitiator _threatProtectionInitiator;
    private readonly IAppSettingsManager _appSettingsManager;

    public MeshnetTurnOnPrerequisiteDemander(IUiVpnConnection vpnConnection,
                                             IThreatProtectionInitiator threatProtectionInitiator,
                                             IAppSettingsManager appSettingsManager)
    {
        _vpnConnection = vpnConnection;
        _threatProtectionInitiator = threatProtectionInitiator;
        _appSettingsManager = appSettingsManager;
    }
        
    public async Task<MeshnetDemandType> QueryDemandApplies()
    {
        var vpnConnectionState = await _vpnConnection.State();
        // Any state other than Disconnected counts as connected, so with the VPN disconnected the
        // demand never applies even if threat protection is on.
        var isVpnConnected = vpnConnectionState.State != UiInternalConnectionState.Disconnected;
        var isThreatProtectionActive = _threatProtectionInitiator.FeatureState != ThreatProtectionState.Disabled;
        if (isVpnConnected && isThreatProtectionActive)
        {
            return MeshnetDemandType.TurnOffThreatProtection;
        }

        return MeshnetDemandType.Nothing;
    }

    /// <summary>
    /// On agreement this stops threat protection as a user request, so its enabled setting is
    /// saved as false. It always returns Nothing.
    /// </summary>
    public async Task<MeshnetDemandType> AgreeWithDemand()
    {
        // The check runs again so that Stop is called only if the condition still holds at
        // agreement time.
        var answer = await QueryDemandApplies();
        if (answer == MeshnetDemandType.TurnOffThreatProtection)
        {
            await _threatProtectionInitiator.Stop(true);
        }

        return MeshnetDemandType.Nothing;
    }

    public int Priority => 0;
}
