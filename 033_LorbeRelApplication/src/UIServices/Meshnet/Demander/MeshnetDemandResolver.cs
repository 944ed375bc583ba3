/*
 * Asks the user, through yes/no dialogs, to accept each condition that must change before Meshnet
 * can start, and then has the demanders apply their changes. Demanders are asked in ascending
 * Priority order, and the first rejection runs that demander's disagree step and ends the run with
 * false. Once all have been accepted, every demander's AgreeWithDemand runs at the same time, and
 * the whole cycle repeats until each one reports NoDemand. Each dialog shown and each answer given
 * is published as a fire-and-forget analytics event. MultiUserDemandAgreedToFix runs the same
 * dialog-and-fix step for the multi-user demander alone.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Meshnet.Demander;

public class MeshnetDemandResolver(IEnumerable<IMeshnetStartDemander> demanders, IMessageBoxesHandler messageBoxesHandler, IEventFacade eventFacade, ILogger<MeshnetDemandResolver> logger)
	: IMeshnetDemandResolver
{
	/// <summary>
	/// OrderBy is deferred, so the sort is redone on each enumeration. Of the demanders in this
	/// document, post-quantum (priority 2) is asked before multi-user (priority 3).
	/// </summary>
	private readonly IEnumerable<IMeshnetStartDemander> _demanders = demanders.OrderBy(l => l.Priority);

	/// <summary>
	/// Set to true for the whole of UserAcceptedAllDemands and reset in its finally block, so it
	/// returns to false even if a demander or dialog throws.
	/// </summary>
	public bool UserIsInProcessAcceptingDemands { get; private set; }

	public async Task<bool> UserAcceptedAllDemands(string analyticFromReference = "")
	{
		UserIsInProcessAcceptingDemands = true;
		try
		{
			// Each pass asks again about every demander, so a demand that still applies after the
			// fixes produces a new dialog. Any rejection exits the loop with false.
			while (await UserAcceptedAllDemandsToBeFixed(analyticFromReference))
			{
				// The lambdas are started in priority order while ToArray enumerates, but they may
				// overlap once each one first awaits.
				var resolvedTypes = await Task.WhenAll(_demanders.Select(async (demander) => await demander.AgreeWithDemand()).ToArray());
				// The two demanders shown here always return NoDemand from AgreeWithDemand, so
				// with only them one pass ends with true.
				if (resolvedTypes.All(l => l == MeshnetDemandType.NoDemand))
				{
					return true;
				}
			}

			return false;
		}
		finally
		{
			UserIsInProcessAcceptingDemands = false;
		}
	}

	public async Task<bool> MultiUserDemandAgreedToFix()
	{
		// Matches the exact runtime type, so a subclass or wrapper of the multi-user demander
		// would not be found.
		var demander = _demanders.FirstOrDefault(x => x.GetType() == typeof(MeshnetMultiWindowsUsersDemander));
		if (demander == null)
		{
			logger.LogInformation("Meshnet multi users demander is not found");
			return false;
		}

		logger.LogInformation("Meshnet multi users demander triggered");
		// If the demand does not apply, no dialog is shown and this still counts as accepted, so
		// AgreeWithDemand runs and the method returns true.
		if (await UserAcceptedDemandToBeFixed(demander))
		{
			await demander.AgreeWithDemand();
			return true;
		}

		// For the multi-user demander, rejecting turns Meshnet off.
		await demander.DisagreeWithDemand();
		return false;
	}

	/// <summary>
	/// Returns true when there are no demanders. Demanders after the first rejection are not
	/// queried at all.
	/// </summary>
	private async Task<bool> UserAcceptedAllDemandsToBeFixed(string analyticsFromReference)
	{
		foreach (var demander in _demanders)
		{
			if (!await UserAcceptedDemandToBeFixed(demander, analyticsFromReference))
			{
				await demander.DisagreeWithDemand();
				return false;
			}
		}

		return true;
	}

	private async Task<bool> UserAcceptedDemandToBeFixed(IMeshnetStartDemander demander, string analyticsFromReference = "")
	{
		// A NoDemand result counts as accepted without showing a dialog or sending analytics.
		var demand = await demander.QueryDemandApplies();
		if (demand == MeshnetDemandType.NoDemand)
		{
			// No matching demand, can continue with original Demand.
			return true;
		}

		SendPopUpShownAnalytic(demand, analyticsFromReference);

		logger.LogInformation("Meshnet {Demand} demander shown", demand);
		var output = await messageBoxesHandler.ShowYesNoDialog(
			demand.GetTranslation(MeshnetTranslatedDescriptionType.Header),
			demand.GetTranslation(MeshnetTranslatedDescriptionType.Description),
			demand.GetTranslation(MeshnetTranslatedDescriptionType.ButtonText),
			demand.GetTranslation(MeshnetTranslatedDescriptionType.CancelButton),
			demand.ShouldShowLargeDialog(),
			false);

		logger.LogDebug("Meshnet {Demand} demander {Response:l}", demand, output ? "accepted" : "rejected");
		SendPopUpClickAnalytic(demand, output, analyticsFromReference);

		return output;
	}

	private void SendPopUpShownAnalytic(MeshnetDemandType demand, string analyticsFromReference)
	{
		// Some demand types use the caller's analytics reference and others use a fixed one. Types
		// not listed get an empty initiator, so no event is sent.
		var (initiator, reference) = demand switch
		{
			MeshnetDemandType.NeedToDisconnectVpnForSpecialtyServerConnect => (
				"meshnet_specialty_server_demander",
				"meshnet_screen"),
			MeshnetDemandType.NeedToSwitchWindowsProtocol => (
				"meshnet_screen",
				"meshnet_auto_protocol_demander"),
			MeshnetDemandType.NeedToReconnectToVpn => (
				"meshnet_VPN_reconnect_demander",
				analyticsFromReference),
			MeshnetDemandType.NeedToChangeProtocolToValsalia => (
				"meshnet_change_protocol_demander",
				"meshnet_screen"),
			MeshnetDemandType.NeedToTurnOffWebProtection => (
				"meshnet_web_protection_restart_demander",
				analyticsFromReference),
			MeshnetDemandType.NeedToDisablePostQuantumWithoutReconnect => (
				"postquantumon_meshnetdisabled_vpnoff",
				analyticsFromReference),
			MeshnetDemandType.NeedToDisablePostQuantumWithReconnect => (
				"postquantumon_meshnetdisabled_vpnon",
				analyticsFromReference),
			MeshnetDemandType.TriggeringWindowsMultiUserAlert => (
				"meshnet_multi_user_another_user_login",
				string.Empty),
			_ => (string.Empty, string.Empty),
		};
		// An empty initiator means the demand type has no analytics mapping.
		if (initiator.IsNullOrWhiteSpace())
		{
			return;
		}

		eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.ScreenView, initiator, reference, null));
	}

	private void SendPopUpClickAnalytic(MeshnetDemandType demand, bool agree, string analyticsFromReference)
	{
		// For the reconnect, web-protection and multi-user demands, the chosen answer goes in the
		// initiator slot and action is null. For example, an accepted multi-user alert yields
		// ("allow_access", "meshnet_multi_user_another_user_login", null).
		var (initiator, reference, action) = demand switch
		{
			MeshnetDemandType.NeedToDisconnectVpnForSpecialtyServerConnect => (
				"meshnet_specialty_server_demander",
				"meshnet_specialty_server_demander",
				agree ? "disconnect_and_continue" : "cancel"),
			MeshnetDemandType.NeedToSwitchWindowsProtocol => (
				"meshnet_auto_protocol_demander",
				"meshnet_auto_protocol_demander",
				agree ? "reconnect_and_continue" : "cancel"),
			MeshnetDemandType.NeedToReconnectToVpn => (
				agree ? "reconnect_and_continue" : "cancel",
				"meshnet_VPN_reconnect_demander",
				null),
			MeshnetDemandType.NeedToChangeProtocolToValsalia => (
				"meshnet_change_protocol_demander",
				"meshnet_change_protocol_demander",
				agree ? "continue" : "cancel"),
			MeshnetDemandType.NeedToTurnOffWebProtection => (
				agree ? "continue" : "cancel",
				"meshnet_web_protection_restart_demander",
				null),
			MeshnetDemandType.NeedToDisablePostQuantumWithoutReconnect => (
				"postquantumon_meshnetdisabled_vpnoff",
				analyticsFromReference,
				agree ? "continue" : "cancel"),
			MeshnetDemandType.NeedToDisablePostQuantumWithReconnect => (
				"postquantumon_meshnetdisabled_vpnon",
				analyticsFromReference,
				agree ? "reconnect" : "cancel"),
			MeshnetDemandType.TriggeringWindowsMultiUserAlert => (
				agree ? "allow_access" : "keep_it_off",
				"meshnet_multi_user_another_user_login",
				null),
			_ => (string.Empty, string.Empty, null),
		};

		if (initiator.IsNullOrWhiteSpace())
		{
			return;
		}

		eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Click, initiator, reference, action));
	}
}
