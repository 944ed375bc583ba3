/*
 * Asks the user, demander by demander in ascending priority order, to accept what each start
 * demander requires. It then lets all demanders act on their demands and repeats until none
 * reports an outstanding demand. UserAcceptedAllDemands drives the loop and sets
 * UserIsInProcessAcceptingDemands while it runs. The private helpers show the dialogs and stop at
 * the first refusal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.ThreatProtection.Initiator
{
    public class ThreatProtectionDemandResolver : IThreatProtectionDemandResolver
    {
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly System.Collections.Generic.IEnumerable<IThreatProtectionStartDemander> _demanders;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly ICrashReporting _crashReporting;
        public bool UserIsInProcessAcceptingDemands { get; private set; }

        public ThreatProtectionDemandResolver(IMessageBoxesHandler messageBoxesHandler, 
            System.Collections.Generic.IEnumerable<IThreatProtectionStartDemander> demanders, 
            IThreatProtectionAnalytics analytics, 
            ICrashReporting crashReporting)
        {
            _messageBoxesHandler = messageBoxesHandler;
            // OrderBy is lazy, so the sort by ascending Priority is redone each time the demanders
            // are enumerated.
            _demanders = demanders.OrderBy(l => l.Priority);
            _analytics = analytics;
            _crashReporting = crashReporting;
        }

        public async Task<bool> UserAcceptedAllDemands()
        {
			UserIsInProcessAcceptingDemands = true;
			try
			{
				// Each pass first asks about every demander, then runs AgreeWithDemand on all of
				// them at once. If any of them still returns a demand other than None or Ignore,
				// the questions are asked again, and a single refusal ends the loop with false.
				while (await UserAcceptedAllDemandsToBeFixed())
				{
					var results = await Task.WhenAll(_demanders.Select(async l => await l.AgreeWithDemand()).ToArray());
					if (results.All(l => l == DemandType.None || l == DemandType.Ignore))
					{
						return true;
					}
				}

				return false;
			}
			catch (Exception e)
			{
				_crashReporting.SendException(new UnableToStartThreatProtectionException(e.Message, e));
			}
			finally
			{
				UserIsInProcessAcceptingDemands = false;
			}

			// The finally block has already cleared the flag, so an exception ends with false
			// after it is reported.
			return UserIsInProcessAcceptingDemands;
        }

        private async Task<bool> UserAcceptedAllDemandsToBeFixed()
        {
            foreach (var demander in _demanders)
            {
                if (!await UserAcceptedDemandToBeFixed(demander))
                {
                    return false;
                }
            }

            return true;
        }

        private async Task<bool> UserAcceptedDemandToBeFixed(IThreatProtectionStartDemander demander)
        {
            var demand = await demander.QueryDemandApplies();
            // None and Ignore need no decision from the user and count as accepted.
            if (demand == DemandType.None || demand == DemandType.Ignore)
            {
                return true;
            }
			
            _analytics.TabOrScreenShowed(string.Empty, demand.GetAnalyticsDescription());
            
            // A demander that only informs shows an OK dialog and counts as not accepted, which
            // ends the whole run with false.
            if (demander.ConfirmationType == DemanderConfirmationType.InfoMessage)
            {
                await _messageBoxesHandler.ShowOkDialog(
                    demand.GetTranslation(TranslationStringType.Title), 
                    demand.GetTranslation(TranslationStringType.Content), TranslationKeys.BUTTON_OK_CAPTION.GetValue());
                return false;
            }
            
            var confirmation = await _messageBoxesHandler.ShowYesNoDialog(
                demand.GetTranslation(TranslationStringType.Title),
                demand.GetTranslation(TranslationStringType.Content),
                TranslationKeys.BUTTON_ENABLE_AND_CONNECT_CAPTION.GetValue(),
                TranslationKeys.BUTTON_CANCEL_CAPTION.GetValue());

            if (!confirmation)
            {
                return false;
            }

            _analytics.ButtonClicked(demand.GetAnalyticsDescription(), demand.GetAnalyticsDescription());
            // A loopable demander is queried again after each confirmation, until its demand
            // clears or the user cancels. A demander that is not loopable is accepted after one
            // confirmation.
            return !demander.IsLoopable || await UserAcceptedDemandToBeFixed(demander);
        }
    }
}
