/*
 * Numbers VPN error kinds explicitly from 1 to 13, and no member is 0, so
 * default(VpnErrorTypeProxy) matches no name.
 */
namespace LorbeRel.Core.Models.VpnProxy
{
    public enum VpnErrorTypeProxy
    {
        NetshError = 1,
        AuthorizationError = 2,
        TapAdapterInUserError = 3,
        NoTapAdaptersError = 4,
        TapRequiresUpdateError = 5,
        TimeoutError = 6,
        Unknown = 7,
        ValsaliaAdapterNotReady = 8,
        ConnectedWithError = 9,
        TelioCommandLine = 10,
        TelioMethodCall = 11,
        TelioDllLoad = 12,
        TelioMagicDns = 13
    }
}
