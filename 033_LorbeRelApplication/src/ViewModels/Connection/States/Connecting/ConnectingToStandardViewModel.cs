/*
 * Shows the connecting state for a regular server, holding the server name, country code, city and
 * country name set through chained With methods. Each setter uses ordinal string equality and
 * notifies only on a real change, so calling WithCountry("DE") twice notifies once. Cancel is
 * inherited unchanged: it reports the click and then publishes the disconnect request.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class ConnectingToStandardViewModel : BaseConnectingViewModel
{
	/// <summary>
	/// The field initialisers give empty strings before the constructor body runs, so no property
	/// is null on a new instance.
	/// </summary>
	private string _serverName = string.Empty;

	private string _countryCode = string.Empty;

	private string _cityName = string.Empty;

	private string _countryName = string.Empty;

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

	public ConnectingToStandardViewModel(IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade)
		: base(featureConfig, eventFacade)
	{
	}

	/// <summary>
	/// Returns this, so the chain keeps the derived type, whereas WithServerNumber and WithProtocol
	/// return the base type.
	/// </summary>
	public ConnectingToStandardViewModel WithServer(string serverName)
	{
		ServerName = serverName;
		return this;
	}

	public ConnectingToStandardViewModel WithCountry(string countryCode)
	{
		CountryCode = countryCode;
		return this;
	}

	public ConnectingToStandardViewModel WithCityName(string cityName)
	{
		CityName = cityName;
		return this;
	}

	public ConnectingToStandardViewModel WithCountryName(string countryName)
	{
		CountryName = countryName;
		return this;
	}
}
