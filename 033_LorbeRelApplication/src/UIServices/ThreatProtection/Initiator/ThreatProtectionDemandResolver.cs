/*
 * Leads the user through the demands of every start demander before threat protection starts. Each
 * round asks the demanders in ascending Priority order and shows a yes/no dialog for each demand
 * that is not None. The first refusal ends the process with false. After all are accepted, every
 * demander's AgreeWithDemand runs concurrently. Rounds repeat until all of them answer None.
 * UserIsInProcessAcceptingDemands is true only while this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using LorbeRel.Resources;

namespace LorbeRel.Application.UIServices.ThreatProtection.Initiator
{
    public class ThreatProtectionDemandResolver : IThreatProtectionDemandResolver
    {
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IOrderedEnumerable<IThreatProtectionStartDemander> _demanders;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly ICrashReporting _crashReporting;
        private readonly ILogger _log;

        public bool UserIsInProcessAcceptingDemands { get; private set; }

        public ThreatProtectionDemandResolver(
            IMessageBoxesHandler messageBoxesHandler,
            IEnumerable<IThreatProtectionStartDemander> demanders,
            IThreatProtectionAnalytics analytics,
            ICrashReporting crashReporting,
            ILogger<ThreatProtectionDemandResolver> log)
        {
            _messageBoxesHandler = messageBoxesHandler;
            // OrderBy is deferred, so the sort runs again each time the sequence is enumerated.
            // Priority 1 comes before Priority 2, and ties keep their injection order.
            _demanders = demanders.OrderBy(l => l.Priority);
            _analytics = analytics;
            _crashReporting = crashReporting;
            _log = log;
        }

        public async Task<bool> UserAcceptedAllDemands()
        {
            // The finally block clears this flag on every exit path, including exceptions.
            UserIsInProcessAcceptingDemands = true;
            try
            {
                // Each round queries all demanders again. Accepting a demand that an action leaves
                // unresolved therefore leads to another round of dialogs.
                while (await UserAcceptedAllDemandsToBeFixed())
                {
                    // All AgreeWithDemand calls start together, and WhenAll waits for all of them.
                    // Each demander queries its own demand again inside that call.
                    var demandsAnswers = await Task.WhenAll(_demanders.Select(async l => await l.AgreeWithDemand()).ToArray());
                    if (demandsAnswers.All(l => l == DemandType.None))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // An exception from any demander, such as a failed warm-up, is reported here
                // instead of propagating.
                _crashReporting.SendException(new UnableToStartThreatProtectionException(ex.Message, ex), true, true);
            }
            finally
            {
                UserIsInProcessAcceptingDemands = false;
            }

            // The finally block has already reset the flag, so the exception path returns false.
            return UserIsInProcessAcceptingDemands;
        }

        private async Task<bool> UserAcceptedAllDemandsToBeFixed()
        {
            // Demanders are handled one at a time in priority order, so only one dialog is shown
            // at a time.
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
            if (demand == DemandType.None)
            {
                // A None demand passes without a dialog or analytics.
                return true;
            }

            _analytics.TabOrScreenShowed(string.Empty, demand.GetAnalyticsDescription());
            _log.LogDebug("ThreatProtection {Demand} demander shown", demand);
            if (!await ShowYesNoDialog(demand))
            {
                _log.LogDebug("ThreatProtection {Demand} demander rejected", demand);
                return false;
            }

            _log.LogDebug("ThreatProtection {Demand} demander accepted", demand);
            // The acceptance is recorded in analytics only after the user confirms.
            _analytics.ButtonClicked(demand.GetAnalyticsDescription(), demand.GetAnalyticsDescription());
            return true;
        }

        private async Task<bool> ShowYesNoDialog(DemandType demand)
        {
            // The dialog texts come from the demand's translations, and the confirm button is
            // labelled Continue. ShouldShowLargeDialog picks the dialog size.
            return await _messageBoxesHandler.ShowYesNoDialog(
                    demand.GetTranslation(),
                    demand.GetTranslation(Descriptor.Description),
                    demand.GetTranslation(Descriptor.Title),
                    TranslationKeys.Continue.GetValue(),
                    demand.ShouldShowLargeDialog());
        }
    }
}
