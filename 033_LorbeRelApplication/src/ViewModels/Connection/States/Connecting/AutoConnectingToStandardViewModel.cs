/*
 * Shows the dashboard state while an automatic connection to a regular server is being set up,
 * holding the server, country code, city and country name that callers set through chained With
 * methods. The setters raise change notifications only when ordinal string comparison finds a new
 * value. Cancel overrides the base flow by putting a message-box check between reporting the click
 * and publishing the disconnect request, so a true answer leaves the connection attempt running.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class AutoConnectingToStandardViewModel : BaseConnectingViewModel
{
	private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

	private string _countryCode;

	private string _serverName;

	private string _cityName;

	private string _countryName;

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

	public AutoConnectingToStandardViewModel(IEventFacade eventFacade, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes)
		: base(featureConfig, eventFacade)
	{
		// The four strings start empty rather than null, so the setters' comparisons and any
		// binding see a defined value from the start.
		_autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
		_countryCode = string.Empty;
		_serverName = string.Empty;
		_cityName = string.Empty;
		_countryName = string.Empty;
	}

	public AutoConnectingToStandardViewModel WithServer(string serverName)
	{
		ServerName = serverName;
		return this;
	}

	public AutoConnectingToStandardViewModel WithCountry(string countryCode)
	{
		CountryCode = countryCode;
		return this;
	}

	public AutoConnectingToStandardViewModel WithCityName(string cityName)
	{
		CityName = cityName;
		return this;
	}

	public AutoConnectingToStandardViewModel WithCountryName(string countryName)
	{
		CountryName = countryName;
		return this;
	}

	public override async Task Cancel()
	{
		// Sent before the message box, so the cancel click is published even when the cancel is
		// then stopped.
		NotifyOfCancelClick();
		// This overload takes no ConnectionSource, unlike the connected states' Disconnect, and a
		// true result skips InitiateCancel.
		if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
		{
			return;
		}
		await InitiateCancel();
	}
}
