/*
 * Shows the dashboard state for an automatic connection to a regular server, exposing server name,
 * country code, city, country name and a dedicated-IP flag for binding. Callers fill it through
 * the chained With methods, and each one assigns a property whose setter notifies listeners only
 * on a real change, using ordinal comparison for strings. Disconnect works as a gate: it reports
 * the click, asks the untrusted Wi-Fi message-box service, and calls the inherited
 * InitiateDisconnect only when that call returns false.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Shared;
using LorbeRel.Application.Messages.AutoConnect;

namespace LorbeRel.Application.ViewModels.Connection.States.Connected;

public class AutoConnectedToStandardViewModel : BaseAutoConnectedViewModel
{
	private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

	private string _serverName;

	private string _countryCode;

	private bool _isDedicatedIpConnection;

	private string _cityName;

	private string _countryName;

	public string ServerName
	{
		get
		{
			return _serverName;
		}
		private set
		{
			// Ordinal comparison means that a change in letter case alone, such as "de" to "DE",
			// still counts as a new value and raises a notification.
			if (!string.Equals(_serverName, value, StringComparison.Ordinal))
			{
				_serverName = value;
				NotifyOfPropertyChange("ServerName");
			}
		}
	}

	public string CountryCode
	{
		get
		{
			return _countryCode;
		}
		private set
		{
			if (!string.Equals(_countryCode, value, StringComparison.Ordinal))
			{
				_countryCode = value;
				NotifyOfPropertyChange("CountryCode");
			}
		}
	}

	public bool IsDedicatedIpConnection
	{
		get
		{
			return _isDedicatedIpConnection;
		}
		// Unlike the other properties, this setter is public, so bindings or other code can change
		// the flag without going through WithDedicated.
		set
		{
			if (_isDedicatedIpConnection != value)
			{
				_isDedicatedIpConnection = value;
				NotifyOfPropertyChange("IsDedicatedIpConnection");
			}
		}
	}

	public string CityName
	{
		get
		{
			return _cityName;
		}
		private set
		{
			if (!string.Equals(_cityName, value, StringComparison.Ordinal))
			{
				_cityName = value;
				NotifyOfPropertyChange("CityName");
			}
		}
	}

	public string CountryName
	{
		get
		{
			return _countryName;
		}
		private set
		{
			if (!string.Equals(_countryName, value, StringComparison.Ordinal))
			{
				_countryName = value;
				NotifyOfPropertyChange("CountryName");
			}
		}
	}

	public AutoConnectedToStandardViewModel(IVpnConnectionPauseService vpnConnectionPauseService, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade, IConnectionPauseTimerService connectionPauseTimerService, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes, IMessagingBus messagingBus, ICurrentNetwork currentNetwork, IIPAndIspInfo ipAndIspInfo, ICommandFactory commandFactory, ILogger<BaseConnectedViewModel> logger)
		: base(vpnConnectionPauseService, featureConfig, eventFacade, connectionPauseTimerService, messagingBus, currentNetwork, ipAndIspInfo, commandFactory, logger)
	{
		_autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
		// The strings start empty rather than null, so bindings show nothing until a With call
		// supplies a value, while the bool keeps its default of false.
		_serverName = string.Empty;
		_countryCode = string.Empty;
		_cityName = string.Empty;
		_countryName = string.Empty;
	}

	public override async Task Disconnect(ConnectionSource source, CancellationToken ct)
	{
		// Reported first and not awaited, so the click is counted even when the message box later
		// stops the disconnect.
		NotifyOfDisconnectClick().SafeIgnore();
		// True skips InitiateDisconnect entirely, and false continues to the inherited disconnect.
		if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage(source))
		{
			return;
		}
		await InitiateDisconnect(source);
	}

	/// <summary>
	/// Each With method returns this, so calls chain, for example
	/// WithServer(name).WithCountry(code).WithDedicated(true), and passing a value equal to the
	/// current one raises no notification.
	/// </summary>
	public AutoConnectedToStandardViewModel WithServer(string serverName)
	{
		ServerName = serverName;
		return this;
	}

	public AutoConnectedToStandardViewModel WithCountry(string countryCode)
	{
		CountryCode = countryCode;
		return this;
	}

	public AutoConnectedToStandardViewModel WithDedicated(bool isDedicatedIpConnection)
	{
		IsDedicatedIpConnection = isDedicatedIpConnection;
		return this;
	}

	public AutoConnectedToStandardViewModel WithCityName(string cityName)
	{
		CityName = cityName;
		return this;
	}

	public AutoConnectedToStandardViewModel WithCountryName(string countryName)
	{
		CountryName = countryName;
		return this;
	}
}
