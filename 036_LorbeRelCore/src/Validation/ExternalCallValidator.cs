/*
 * Allows external calls only while the VPN is fully disconnected or connected; every other state
 * returns false.
 */
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Validation
{
    public static class ExternalCallValidator
    {
        public static bool CanDoExternalCall(VpnState state)
        {
            return state is VpnState.Disconnected or VpnState.Connected;
        }
    }
}
