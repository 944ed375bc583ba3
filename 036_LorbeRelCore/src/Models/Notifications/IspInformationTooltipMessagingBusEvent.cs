/*
 * Pairs an ISP information result string with a VPN state. Both are fixed at construction and
 * cannot be changed later.
 */
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Notifications
{
    public class IspInformationTooltipMessagingBusEvent : Event
    {
        public IspInformationTooltipMessagingBusEvent(string infoResult, VpnState vpnState)
        {
            InfoResult = infoResult;
            VpnState = vpnState;
        }

        public string InfoResult { get; }
        public VpnState VpnState { get; }
    }
}
