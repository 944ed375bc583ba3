/*
 * Works out what must happen to the VPN connection before Meshnet can start, and does it when the
 * user agrees. QueryDemandApplies reads the current connection state, the seamless-reconfiguration
 * flag and the ValsaLia adapter state. It returns either DoNothing or ChangeProtocolToValsaLia.
 * AgreeWithDemand runs that query again and, by its result, combines temporary leak protection, a
 * switch of the saved and active protocol to Auto, a reconnect and a plain disconnect. It then
 * returns DoNothing whatever was done, and every disconnect made here carries the
 * MeshEnabledAutoProtocol origin.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Autofac;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.KillSwitch;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using BrareVan.Infrastructure.Logging.Extensions;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Meshnet.Demander;

[RegisterService(global::LorbeRel.Core.Autofac.Lifetime.Singleton)]
public class MeshnetReconnectToVpnAndValsaLiaProtocolDemander : IMeshnetStartDemander
{
	private readonly IAppSettingsManager _appSettingsManager;
	private readonly IKillSwitchSuspendService _killSwitchSuspendService;
	private readonly IVpnConnectionController _vpnConnection;
	private readonly IEventFacade _eventFacade;
	private readonly IProtocolSetter _protocolSetter;
	private readonly ITemporaryLeakProtectionManager _temporaryLeakProtectionManager;
	private readonly IVpnConnectionStateService _vpnConnectionStateService;
	private readonly ISharedFeatureConfig _sharedFeatureConfig;
	private readonly INetworkAdaptersClient _networkAdapters;
	private readonly ILogger<MeshnetReconnectToVpnAndValsaLiaProtocolDemander> _logger;

	public MeshnetReconnectToVpnAndValsaLiaProtocolDemander(IAppSettingsManager appSettingsManager,
		IKillSwitchSuspendService killSwitchSuspendService, IVpnConnectionController vpnConnection,
		IEventFacade eventFacade,
		IProtocolSetter protocolSetter,
		ITemporaryLeakProtectionManager temporaryLeakProtectionManager, IVpnConnectionStateService vpnConnectionStateService,
		ISharedFeatureConfig sharedFeatureConfig, INetworkAdaptersClient networkAdapters, ILogger<MeshnetReconnectToVpnAndValsaLiaProtocolDemander> logger)
	{
		_appSettingsManager = appSettingsManager;
		_killSwitchSuspendService = killSwitchSuspendService;
		_vpnConnection = vpnConnection;
		_eventFacade = eventFacade;
		_protocolSetter = protocolSetter;
		_temporaryLeakProtectionManager = temporaryLeakProtectionManager;
		_vpnConnectionStateService = vpnConnectionStateService;
		_sharedFeatureConfig = sharedFeatureConfig;
		_networkAdapters = networkAdapters;
		_logger = logger;

		_eventFacade = eventFacade;
	}

	public int Priority => 1;

	/// <summary>
	/// Declining leaves the connection and protocol as they are.
	/// </summary>
	public Task DisagreeWithDemand() => Task.CompletedTask;

	/// <summary>
	/// The demand is queried again here rather than passed in, so the action follows the connection
	/// state at the moment of agreement. The result is DoNothing in every case, including demand
	/// types that have no branch below.
	/// </summary>
	public async Task<MeshnetDemandType> AgreeWithDemand()
	{
		var demand = await QueryDemandApplies();

		switch (demand)
		{
			case MeshnetDemandType.ReconnectToVpn:
			// Both reconnect demands set the protocol to Auto before disconnecting, so Auto is
			// already saved and applied when the reconnect message goes out.
			case MeshnetDemandType.ReconnectToVpnAndChangeProtocolToAuto:
				await _temporaryLeakProtectionManager.EnableTemporaryLeakProtection();
				await ChangeProtocolToAuto();
				await ReconnectToVpn();
				break;
			case MeshnetDemandType.ChangeProtocolToAuto:
				await ChangeProtocolToAuto();
				break;
			// Enables leak protection and reconnects without touching the protocol setting, unlike
			// the branch above.
			case MeshnetDemandType.ChangeProtocolToValsaLia:
				await _temporaryLeakProtectionManager.EnableTemporaryLeakProtection();
				await ReconnectToVpn();
				break;
			case MeshnetDemandType.DisconnectOrStayConnectedAutoProtocol:
			case MeshnetDemandType.DisconnectOrStayConnected:
				await ChangeProtocolToAuto();
				// The publish is not awaited, because SafeIgnore discards the task, so the
				// disconnect below goes ahead without waiting on its handlers.
				_eventFacade.PublishAsync(new AutoConnectTurnOffRequested("Meshnet DisconnectOrStayConnectedAutoProtocol demand")).SafeIgnore();
				await Disconnect();
				break;
		}

		return MeshnetDemandType.DoNothing;
	}

	/// <summary>
	/// Reconnect is needed only while connected to a server whose Id is not 0 over the ValsaLia
	/// protocol; the server's protocol takes precedence over the connection query's protocol.
	/// </summary>
	public async Task<MeshnetDemandType> QueryDemandApplies()
	{
		var currentState = _vpnConnectionStateService.CurrentState;

		// Worked case: state Connected, server Id 12, server protocol null and query protocol
		// ValsaLia give true. A null Id also passes, because a nullable null compares unequal to
		// 0. A Disconnected state gives false at once.
		var needToReconnect = currentState.State != VpnState.Disconnected
			&& currentState.ActiveServer?.ServerConnectRelatedInfo?.Id != 0
			&& (currentState.ActiveServer?.ServerConnectRelatedInfo?.CurrentVpnProtocol ?? currentState.ConnectionParameters?.Query.Protocol) == VpnProtocol.ValsaLia;

		var canReconfigureSeamlessly = false;
		if (needToReconnect
			&& await _sharedFeatureConfig.SeamlessValsaliaReconfiguration())
		{
			var valsaliaAdapterState = await _networkAdapters.GetValsaliaAdapterState();
			// The seamless path also needs the feature flag and an adapter that is either the
			// native service or installed; otherwise the result is ChangeProtocolToValsaLia.
			canReconfigureSeamlessly = valsaliaAdapterState is ValsaliaAdapterState.NativeWgService or ValsaliaAdapterState.Installed;
		}

		// Returns DoNothing when no reconnect is needed or the tunnel can be reconfigured in
		// place; only the remaining case asks for ChangeProtocolToValsaLia.
		if (!needToReconnect || canReconfigureSeamlessly)
		{
			_logger.LogInformationForReport("Meshnet can be started. NeedToReconnect {needToReconnect}", needToReconnect);
			return MeshnetDemandType.DoNothing;
		}

		return MeshnetDemandType.ChangeProtocolToValsaLia;
	}

	/// <summary>
	/// The kill switch is paused and auto-connect is marked suspended before disconnecting, so both
	/// are in place when the tunnel drops. MeshnetConnectAfterEnablingMesh is published only after
	/// Disconnect has completed.
	/// </summary>
	private async Task ReconnectToVpn()
	{
		await _killSwitchSuspendService.PauseForNextDisconnect();
		await _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(true));
		await Disconnect();
		await _eventFacade.PublishAsync(new MeshnetConnectAfterEnablingMesh());
	}

	/// <summary>
	/// Every disconnect from this class reports the same analytics origin, whichever demand led to
	/// it.
	/// </summary>
	private async Task Disconnect()
	{
		await _vpnConnection.Disconnect(new DisconnectAnalyticsData
		{
			Origin = DisconnectOrigin.MeshEnabledAutoProtocol
		});
	}

	/// <summary>
	/// Writes Auto to the saved settings and then applies it through the protocol setter. Both
	/// calls are synchronous, so the method finishes without yielding.
	/// </summary>
	private async Task ChangeProtocolToAuto()
	{
		_appSettingsManager.Save(x => x.ConnectionProtocol = ConnectionProtocol.Auto);
		_protocolSetter.SetConnectionProtocol(ConnectionProtocol.Auto);
		await Task.CompletedTask;
	}
}
