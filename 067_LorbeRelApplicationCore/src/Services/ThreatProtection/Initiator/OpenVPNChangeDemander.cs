/*
 * A start demander that applies when the saved VPN protocol is OpenVPN over UDP or TCP. It has
 * priority 1, is not loopable and asks for a success-info confirmation.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.ThreatProtection.Initiator
{
    public class OpenVPNChangeDemander : IThreatProtectionStartDemander
    {
        private readonly IAppSettingsManager _appSettingsManager;

        public int Priority => 1;
        public bool IsLoopable => false;
        public DemanderConfirmationType ConfirmationType => DemanderConfirmationType.SuccessInfo;

        public OpenVPNChangeDemander(IAppSettingsManager appSettingsManager)
        {
            _appSettingsManager = appSettingsManager;
        }

        public async Task<DemandType> QueryDemandApplies()
        {
            var protocol = _appSettingsManager.Get().VpnProtocol;

            // The protocol is read fresh from settings on each call; any protocol other than the
            // two OpenVPN values yields Ignore.
            return protocol is VpnProtocol.OpenVpnUdp or VpnProtocol.OpenVpnTcp ? DemandType.Apply : DemandType.Ignore;
        }

        /// <summary>
        /// Agreeing changes nothing and always reports Ignore, whatever the protocol.
        /// </summary>
        public async Task<DemandType> AgreeWithDemand()
        {
            return DemandType.Ignore;
        }
    }
}
