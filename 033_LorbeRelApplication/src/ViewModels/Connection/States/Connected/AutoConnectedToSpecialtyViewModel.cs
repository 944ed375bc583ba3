/*
 * Shows the dashboard state for a connection made automatically to a server from a specialty
 * group, and holds the group and server name for binding. A creator fills it through the chained
 * WithServer and WithServerGroup calls, and each setter raises change notifications only when the
 * value really differs. Disconnect puts a gate in front of the inherited disconnect flow: the
 * click is reported first, and then a message-box service can stop the disconnect.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Shared;
using LorbeRel.Application.Messages.AutoConnect;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public class AutoConnectedToSpecialtyViewModel : BaseAutoConnectedViewModel
{
	private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

	private ServerGroup _serverGroup;

	private string _serverName;

	public ServerGroup ServerGroup
	{
		get
		{
			return _serverGroup;
		}
		private set
		{
			// Both names are raised because ServerGroupName is computed from ServerGroup and has
			// no setter of its own to notify, so dropping the first call would leave a bound group
			// label stale.
			if (_serverGroup != value)
			{
				_serverGroup = value;
				NotifyOfPropertyChange("ServerGroupName");
				NotifyOfPropertyChange("ServerGroup");
			}
		}
	}

	public string ServerName
	{
		get
		{
			return _serverName;
		}
		private set
		{
			if (!string.Equals(_serverName, value, StringComparison.Ordinal))
			{
				_serverName = value;
				NotifyOfPropertyChange("ServerName");
			}
		}
	}

	public string ServerGroupName => ServerGroup.Translate();

	public AutoConnectedToSpecialtyViewModel(IVpnConnectionPauseService vpnConnectionPauseService, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade, IConnectionPauseTimerService connectionPauseTimerService, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes, IMessagingBus messagingBus, IIPAndIspInfo ipAndIspInfo, ICurrentNetwork currentNetwork, ICommandFactory commandFactory, ILogger<BaseConnectedViewModel> logger)
		: base(vpnConnectionPauseService, featureConfig, eventFacade, connectionPauseTimerService, messagingBus, currentNetwork, ipAndIspInfo, commandFactory, logger)
	{
		_autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
		// Starts at Undefined, so an instance that never gets WithServerGroup still has a defined
		// group for ServerGroupName to translate.
		_serverGroup = ServerGroup.Undefined;
		_serverName = string.Empty;
	}

	public AutoConnectedToSpecialtyViewModel WithServer(string serverName)
	{
		ServerName = serverName;
		return this;
	}

	public AutoConnectedToSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
	{
		ServerGroup = serverGroup;
		return this;
	}

	public override async Task Disconnect(ConnectionSource source, CancellationToken ct)
	{
		// Sent before the message box and not awaited, so the click is reported even when the
		// disconnect is then stopped.
		NotifyOfDisconnectClick().SafeIgnore();
		// A true result ends the method without calling InitiateDisconnect, and only false lets
		// the inherited disconnect go ahead.
		if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage(source))
		{
			return;
		}
		await InitiateDisconnect(source);
	}
}
