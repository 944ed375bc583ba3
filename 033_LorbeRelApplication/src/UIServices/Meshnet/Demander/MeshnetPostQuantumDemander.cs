/*
 * Takes part in the Meshnet start checks with priority 2, asking for post-quantum cryptography to
 * be turned off. A query picks one of two demand types from the VPN state. Agreeing queries again,
 * turns the post-quantum setting off, and for the reconnect case publishes events that disconnect
 * the VPN and then connect Meshnet. Disagreeing does nothing, so a rejection leaves every setting
 * as it was.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Services.Extensions;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Application.UIServices.Meshnet.Demander;

/// <summary>
/// Needs post-quantum encryption turned off before Meshnet starts; when a ValsaLia VPN server
/// is active it also reconnects.
/// </summary>
public class MeshnetPostQuantumDemander(
	IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
	IVpnConnectionStateService vpnConnectionStateService,
	IAppSettingsManager appSettings,
	IEventFacade eventFacade,
	IKillSwitchSuspendService killSwitchSuspendService,
	IMeshnetLeakGuardManager meshnetLeakGuardManager,
	IConnectionSettingsManager connectionSettingsManager,
	ILogger<MeshnetPostQuantumDemander> logger)
	: IMeshnetStartDemander
{
	/// <summary>
	/// CurrentValue is read on each query, so later changes to the feature configuration take
	/// effect without rebuilding this object.
	/// </summary>
	private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig = featureConfig;
	private readonly IVpnConnectionStateService _vpnConnectionStateService = vpnConnectionStateService;
	private readonly IAppSettingsManager _appSettings = appSettings;
	private readonly IEventFacade _eventFacade = eventFacade;
	private readonly IKillSwitchSuspendService _killSwitchSuspendService = killSwitchSuspendService;
	private readonly IMeshnetLeakGuardManager _meshnetLeakGuardManager = meshnetLeakGuardManager;
	private readonly IConnectionSettingsManager _connectionSettingsManager = connectionSettingsManager;
	private readonly ILogger<MeshnetPostQuantumDemander> _logger = logger;

	public Task DisagreeWithDemand()
	{
		return Task.CompletedTask;
	}

	public int Priority => 2;

	/// <summary>
	/// Both the feature config and the user setting must be on for a demand to apply; a reconnect
	/// is needed only when connected through a ValsaLia server.
	/// </summary>
	public Task<MeshnetDemandType> QueryDemandApplies()
	{
		// Nothing here awaits, so each result is wrapped in an already-completed task.
		if (!_featureConfig.CurrentValue.PostQuantumCryptographyEnabled)
		{
			_logger.LogInformation("Post-Quantum feature config disabled. Ignoring demander.");
			return Task.FromResult(MeshnetDemandType.NoDemand);
		}

		if (!_appSettings.Get().PostQuantumCryptographyEnabled)
		{
			_logger.LogInformation("Post-Quantum feature disabled. Ignoring demander.");
			return Task.FromResult(MeshnetDemandType.NoDemand);
		}

		var vpnState = _vpnConnectionStateService.CurrentState;
		// With the VPN disconnected there is nothing to reconnect, whatever server type was last
		// used.
		if (vpnState.IsDisconnected())
		{
			_logger.LogInformation("Post-Quantum feature enabled, need to disable.");
			return Task.FromResult(MeshnetDemandType.NeedToDisablePostQuantumWithoutReconnect);
		}

		// For example, connected through a server for which IsValsaLiaVPNServerActive is false,
		// isLynx is false and the result is NeedToDisablePostQuantumWithoutReconnect.
		var isLynx = vpnState.IsValsaLiaVPNServerActive();
		_logger.LogInformation("Post-Quantum feature enabled, need to {0}.", isLynx ? "disable and reconnect" : "disable");
		return Task.FromResult(isLynx ? MeshnetDemandType.NeedToDisablePostQuantumWithReconnect : MeshnetDemandType.NeedToDisablePostQuantumWithoutReconnect);
	}

	public async Task<MeshnetDemandType> AgreeWithDemand()
	{
		// The demand is queried again so the fix matches the current state. NoDemand matches no
		// case and skips straight to the return.
		var demand = await QueryDemandApplies();

		switch (demand)
		{
			case MeshnetDemandType.NeedToDisablePostQuantumWithoutReconnect:
				{
					// ConfigureAwait(false) lets the rest of the method continue off the captured
					// synchronisation context.
					await DisablePostQuantum().ConfigureAwait(false);
					break;
				}

			case MeshnetDemandType.NeedToDisablePostQuantumWithReconnect:
				{
					await DisablePostQuantum().ConfigureAwait(false);

					// The reconnect starts only after the setting change has completed.
					await ReconnectToVpn();
					break;
				}
		}

		return MeshnetDemandType.NoDemand;
	}

	private async Task DisablePostQuantum()
	{
		// Awaits the settings manager so callers only go on once the post-quantum setting is off.
		await _connectionSettingsManager.SetPostQuantumCryptographyEnabled(false).ConfigureAwait(false);
	}

	private async Task ReconnectToVpn()
	{
		// Both guards are awaited before any event is published, so they are in place when the
		// disconnect request goes out.
		await _meshnetLeakGuardManager.EnableMeshnetLeakGuard();
		await _killSwitchSuspendService.PauseForNextDisconnect();

		// Auto-connect is marked as suspended here, and nothing in this class marks it as
		// unsuspended again.
		await _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(true));
		// The origin tags the disconnect as caused by a post-quantum key change.
		await _eventFacade.PublishAsync(new LegacyDisconnectRequested(new DisconnectAnalyticsData()
		{
			Origin = DisconnectOrigin.PostQuantumKeysChanged,
		}));
		// Published last and awaited in order, so the Meshnet connect request follows the
		// disconnect request.
		await _eventFacade.PublishAsync(new MeshnetConnectAfterEnablingMesh());
	}
}
