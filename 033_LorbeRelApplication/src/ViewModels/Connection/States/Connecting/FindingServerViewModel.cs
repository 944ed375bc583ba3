/*
 * Shows the state while a server is being found, adding nothing to the base, so display data and
 * cancel are inherited unchanged.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class FindingServerViewModel : BaseConnectingViewModel
{
	public FindingServerViewModel(IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade)
		: base(featureConfig, eventFacade)
	{
	}
}
