/*
 * Base for the connecting dashboard states, holding the server number and protocol shown while
 * connecting, plus a feature flag for showing the protocol. Derived classes set data through
 * chained With methods. Cancel runs in two steps, NotifyOfCancelClick and then InitiateCancel, and
 * subclasses can call them separately to put their own checks in between.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.VPN;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public abstract class BaseConnectingViewModel : Screen
{
	private readonly IEventFacade _eventFacade;

	private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

	private string _serverNumber;

	private VpnProtocol? _protocol;

	/// <summary>
	/// Read from CurrentValue on every get, so a configuration change shows up on the next read but
	/// raises no notification of its own.
	/// </summary>
	public bool IsProtocolDisplayEnabled => _featureConfig.CurrentValue.IsProtocolDisplayEnabled;

	public string ServerNumber
	{
		get
		{
			return _serverNumber;
		}
		private set
		{
			if (!string.Equals(_serverNumber, value, StringComparison.Ordinal))
			{
				_serverNumber = value;
				NotifyOfPropertyChange("ServerNumber");
			}
		}
	}

	public VpnProtocol? Protocol
	{
		get
		{
			return _protocol;
		}
		private set
		{
			VpnProtocol? protocol = _protocol;
			VpnProtocol? vpnProtocol = value;
			// Compares both value and presence: going from null to the enum's default value gives
			// equal GetValueOrDefault results but a different HasValue, so the change is still
			// raised.
			if (!(protocol.GetValueOrDefault() == vpnProtocol.GetValueOrDefault() && protocol.HasValue == vpnProtocol.HasValue))
			{
				_protocol = value;
				NotifyOfPropertyChange("Protocol");
			}
		}
	}

	protected BaseConnectingViewModel(IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade)
	{
		_eventFacade = eventFacade;
		_featureConfig = featureConfig;
		_serverNumber = string.Empty;
	}

	public virtual async Task Cancel()
	{
		NotifyOfCancelClick();
		await InitiateCancel();
	}

	/// <summary>
	/// Returns the base type, so chaining a derived With method after this one needs a cast.
	/// </summary>
	public BaseConnectingViewModel WithServerNumber(string serverNumber)
	{
		ServerNumber = serverNumber;
		return this;
	}

	public BaseConnectingViewModel WithProtocol(VpnProtocol? protocol)
	{
		Protocol = protocol;
		return this;
	}

	protected void NotifyOfCancelClick()
	{
		_eventFacade.PublishAsync(new DashboardsCancelClicked()).SafeIgnore();
		_eventFacade.PublishAsync(new CancelConnection()).SafeIgnore();
	}

	protected Task InitiateCancel()
	{
		DisconnectAnalyticsData analyticsData = new DisconnectAnalyticsData
		{
			Origin = DisconnectOrigin.Internal,
			AnalyticsItemName = "dashboard_screen"
		};
		// The request is published without awaiting and the method returns an already completed
		// task, so callers that await it do not wait for the disconnect.
		_eventFacade.PublishAndForget(new LegacyDisconnectRequested(analyticsData));
		return Task.CompletedTask;
	}

	public override string ToString()
	{
		return string.Empty;
	}
}
