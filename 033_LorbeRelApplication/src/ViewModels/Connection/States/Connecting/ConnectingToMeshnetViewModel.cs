/*
 * Shows the connecting state for a meshnet device, holding the device name and its operating
 * system type, both set through chained methods that notify only on a change.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class ConnectingToMeshnetViewModel : BaseConnectingViewModel
{
	/// <summary>
	/// Not initialised, so it stays null until WithServer runs; string.Equals accepts null, so the
	/// first assignment still notifies.
	/// </summary>
	private string _deviceName;

	private MeshnetOsType _osType;

	public string DeviceName
	{
		get
		{
			return _deviceName;
		}
		private set
		{
			if (!string.Equals(_deviceName, value, StringComparison.Ordinal))
			{
				_deviceName = value;
				NotifyOfPropertyChange("DeviceName");
			}
		}
	}

	public MeshnetOsType OsType
	{
		get
		{
			return _osType;
		}
		private set
		{
			if (_osType != value)
			{
				_osType = value;
				NotifyOfPropertyChange("OsType");
			}
		}
	}

	public ConnectingToMeshnetViewModel(IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade)
		: base(featureConfig, eventFacade)
	{
	}

	/// <summary>
	/// The server name passed in is stored as DeviceName, since this class has no ServerName
	/// property.
	/// </summary>
	public ConnectingToMeshnetViewModel WithServer(string serverName)
	{
		DeviceName = serverName;
		return this;
	}

	public ConnectingToMeshnetViewModel ToOperatingSystem(MeshnetOsType osType)
	{
		OsType = osType;
		return this;
	}
}
