/*
 * Runs a consent loop before Meshnet starts. Every registered start demander is asked, in priority
 * order, whether something must be fixed, and the user sees a dialog for each such demand. If the
 * user accepts them all, every demander is told to apply its fix, and the round repeats until all
 * demanders report nothing left to fix or the user declines. Each dialog shown and each button
 * answer is published as an analytics event through the event facade, and a public flag stays true
 * while the loop runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet.Demander;
using LorbeRel.Core.Models.Meshnet.Demander;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.AutoProtocol;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ChangeProtocol;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ReconnectToVpn;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.SpecialityServer;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ThreatProtection;
using LorbeRel.Shared;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.MeshNet.Demander
{
    public class MeshnetDemandResolver : IMeshnetDemandResolver
    {
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IEnumerable<IMeshnetStartDemander> _demanders;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// True only while UserAcceptedAllDemands is running; the finally block clears it even when
        /// a demander or a dialog throws.
        /// </summary>
        public bool UserIsInProcessAcceptingDemands { get; private set; }

        public MeshnetDemandResolver(IEnumerable<IMeshnetStartDemander> demanders, 
            IMessageBoxesHandler messageBoxesHandler,
            IEventFacade eventFacade)
        {
            _messageBoxesHandler = messageBoxesHandler;
            _eventFacade = eventFacade;
            // OrderBy is lazy, so the ascending-priority order is evaluated again every time
            // _demanders is enumerated, which happens once per question round and once per fix
            // round.
            _demanders = demanders.OrderBy(l => l.Priority);
        }

        /// <summary>
        /// Returns true only after a round in which every AgreeWithDemand call reports
        /// NothingToFix, and returns false as soon as the user declines a dialog or the
        /// threat-protection notice is shown. Example: demander A has nothing to fix and B asks for
        /// RestartVpn; the user clicks yes and both are told to agree; if B still reports
        /// RestartVpn, the user is asked again in the next round.
        /// </summary>
        public async Task<bool> UserAcceptedAllDemands()
        {
            UserIsInProcessAcceptingDemands = true;
            try
            {
                while (await UserAcceptedAllDemandsToBeFixed())
                {
                    // All AgreeWithDemand calls are started before any of them is awaited, so the
                    // fixes run concurrently rather than one after another in priority order.
                    var demands = await Task.WhenAll(_demanders.Select(async demander => await demander.AgreeWithDemand()).ToArray());

                    if (demands.All(l => l == MeshnetDemandType.NothingToFix))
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

        /// <summary>
        /// Stops at the first declined demander, so the demanders after it are not queried and no
        /// dialog is shown for them.
        /// </summary>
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

        private async Task<bool> UserAcceptedDemandToBeFixed(IMeshnetStartDemander demander)
        {
            var demand = await demander.QueryDemandApplies();

            // Nothing to fix counts as acceptance, with no dialog and no analytics.
            if (demand == MeshnetDemandType.NothingToFix)
            {
                return true;
            }

            SendPopUpShownAnalytic(demand);

            // The threat-protection demand only informs: it has a single OK button and always ends
            // the whole loop with false, whatever the dialog returns.
            if (demand == MeshnetDemandType.ThreatProtectionWorkAround)
            {
                var agreeWithInfoDemand = await _messageBoxesHandler.ShowOkDialog(
                    demand.GetTranslationFromDemand(TranslationType.Title),
                    demand.GetTranslationFromDemand(TranslationType.Message),
                    demand.GetTranslationFromDemand(TranslationType.ConfirmButton));
                SendPopUpClickAnalytic(demand, agreeWithInfoDemand);

                return false;
            }

            // The user's yes or no is returned as acceptance; the final flag argument is true only
            // for the restart-protocol, special-server and restart-VPN demands, while
            // change-protocol passes false.
            var agreeWithDemand = await _messageBoxesHandler.ShowYesNoDialog(
                demand.GetTranslationFromDemand(TranslationType.Title),
                demand.GetTranslationFromDemand(TranslationType.Message),
                demand.GetTranslationFromDemand(TranslationType.ConfirmButton),
                TranslationKeys.BigMeshnetDialogNo.GetValue(),
                demand == MeshnetDemandType.RestartProtocol ||
                demand == MeshnetDemandType.OpenSpecialServerVpn ||
                demand == MeshnetDemandType.RestartVpn);

            SendPopUpClickAnalytic(demand, agreeWithDemand);

            return agreeWithDemand;
        }

        /// <summary>
        /// Publishes one "shown" event per demand type, and a type without a case publishes
        /// nothing. The publish task is not awaited but handed to SafeIgnore.
        /// </summary>
        private void SendPopUpShownAnalytic(MeshnetDemandType demand)
        {
            switch (demand)
            {
                case MeshnetDemandType.OpenSpecialServerVpn:
                    _eventFacade.Publish(new MeshnetSpecialityServerShown()).SafeIgnore();
                    break;
                case MeshnetDemandType.RestartProtocol:
                    _eventFacade.Publish(new MeshnetAutoProtocolShown()).SafeIgnore();
                    break;
                case MeshnetDemandType.RestartVpn:
                    _eventFacade.Publish(new MeshnetReconnectToVpnShown()).SafeIgnore();
                    break;
                case MeshnetDemandType.ChangeProtocol:
                    _eventFacade.Publish(new MeshnetChangeProtocolShown()).SafeIgnore();
                    break;
                case MeshnetDemandType.ThreatProtectionWorkAround:
                    _eventFacade.Publish(new MeshnetThreatProtectionInfoShown()).SafeIgnore();
                    break;
            }
        }

        /// <summary>
        /// Picks the confirm or the cancel event for the demand type from the user's answer; for
        /// the threat-protection notice the answer is whatever the OK dialog returned.
        /// </summary>
        private void SendPopUpClickAnalytic(MeshnetDemandType demand, bool agree)
        {
            if (agree)
            {
                switch (demand)
                {
                    case MeshnetDemandType.OpenSpecialServerVpn:
                        _eventFacade.Publish(new MeshnetSpecialityServerConfirmClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.RestartProtocol:
                        _eventFacade.Publish(new MeshnetAutoProtocolConfirmClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.RestartVpn:
                        _eventFacade.Publish(new MeshnetReconnectToVpnConfirmClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.ChangeProtocol:
                        _eventFacade.Publish(new MeshnetChangeProtocolConfirmClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.ThreatProtectionWorkAround:
                        _eventFacade.Publish(new MeshnetThreatProtectionConfirmClicked()).SafeIgnore();
                        break;
                }
            }
            else
            {
                switch (demand)
                {
                    case MeshnetDemandType.OpenSpecialServerVpn:
                        _eventFacade.Publish(new MeshnetSpecialityServerCancelClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.RestartProtocol:
                        _eventFacade.Publish(new MeshnetAutoProtocolCancelClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.RestartVpn:
                        _eventFacade.Publish(new MeshnetReconnectToVpnCancelClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.ChangeProtocol:
                        _eventFacade.Publish(new MeshnetChangeProtocolCancelClicked()).SafeIgnore();
                        break;
                    case MeshnetDemandType.ThreatProtectionWorkAround:
                        _eventFacade.Publish(new MeshnetThreatProtectionCancelClicked()).SafeIgnore();
                        break;
                }
            }
        }
    }
}
