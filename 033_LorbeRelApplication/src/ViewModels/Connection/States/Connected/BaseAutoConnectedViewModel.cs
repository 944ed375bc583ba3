/*
 * Base for the auto-connected dashboard states: it decides whether the user can be offered to
 * trust the current Wi-Fi network and exposes a command that does so. Network facts arrive through
 * SetNetworkState and are stored, then combined with the live ethernet flag into CanTrustWifi.
 * RefreshCanTrustWifi recomputes that value from the stored facts. The trust command publishes
 * trust, click and analytics messages through the event facade.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Enums;
using LorbeRel.Shared;
using LorbeRel.Application.Messages.AutoConnect;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public abstract class BaseAutoConnectedViewModel : BaseConnectedViewModel
{
	private readonly ICurrentNetwork _currentNetwork;

	private bool _isWifiTrusted;

	private bool _isNetworkAutoConnectable;

	private bool _canTrustWifi;

	public bool CanTrustWifi
	{
		get
		{
			return _canTrustWifi;
		}
		set
		{
			if (_canTrustWifi != value)
			{
				_canTrustWifi = value;
				NotifyOfPropertyChange("CanTrustWifi");
			}
		}
	}

	public IAsyncRelayCommand TrustCurrentWifiCommand { get; }

	protected BaseAutoConnectedViewModel(IVpnConnectionPauseService vpnConnectionPauseService, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade, IConnectionPauseTimerService connectionPauseTimerService, IMessagingBus messagingBus, ICurrentNetwork currentNetwork, 
		IIPAndIspInfo ipAndIspInfo, ICommandFactory commandFactory,
		ILogger<BaseConnectedViewModel> logger)
		: base(vpnConnectionPauseService, featureConfig, eventFacade, connectionPauseTimerService, 
			messagingBus, ipAndIspInfo, commandFactory, logger)
	{
		_currentNetwork = currentNetwork;
		// The command parameter must not be null, because source!.Value throws
		// InvalidOperationException when the command runs with no ConnectionSource.
		TrustCurrentWifiCommand = commandFactory.Create<ConnectionSource?>("TrustCurrentWifiCommand", (source, ct) => { return TrustCurrentWifi(source!.Value, ct); });
	}

	public void SetNetworkState(bool isAutoConnectable, bool isWifiTrusted)
	{
		_isNetworkAutoConnectable = isAutoConnectable;
		_isWifiTrusted = isWifiTrusted;
		// Both stored flags change together before CanTrustWifi is evaluated, so it is worked out
		// once from a consistent pair.
		RefreshCanTrustWifi();
	}

	public void RefreshCanTrustWifi()
	{
		// Example: auto-connectable true, not on ethernet and not trusted gives true; if the
		// machine moves to ethernet while the flags stay the same, the next call gives false,
		// because the ethernet flag is read only here.
		CanTrustWifi = _isNetworkAutoConnectable && !_currentNetwork.IsConnectedToEthernet && !_isWifiTrusted;
	}

	public async Task TrustCurrentWifi(ConnectionSource source, CancellationToken ct)
	{
		// Only the middle publish is awaited, while the first and last are handed to SafeIgnore,
		// so the returned task completes after the click message alone.
		EventFacade.PublishAsync(new NetworkTrustStatusChangedMessage(true), ct).SafeIgnore();
		await EventFacade.PublishAsync(new CurrentWifiTrustedClicked(), ct);
		EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "trust_wifi", "dashboard_screen", null), ct).SafeIgnore();
	}

	public override string ToString()
	{
		return string.Empty;
	}
}
