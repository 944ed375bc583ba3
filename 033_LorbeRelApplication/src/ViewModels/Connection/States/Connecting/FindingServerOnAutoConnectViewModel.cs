/*
 * Shows the state while a server is being found for an automatic connection, and carries no server
 * data of its own. Cancel reports the click, then publishes the disconnect request only when the
 * message-box call returns false.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class FindingServerOnAutoConnectViewModel : BaseConnectingViewModel
{
	private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

	public FindingServerOnAutoConnectViewModel(IEventFacade eventFacade, IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes)
		: base(featureConfig, eventFacade)
	{
		_autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
	}

	public override async Task Cancel()
	{
		NotifyOfCancelClick();
		// True ends Cancel here, so no disconnect request is published.
		if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
		{
			return;
		}
		await InitiateCancel();
	}
}
