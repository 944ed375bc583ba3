/*
 * VPN status values; Unprotected is set to zero, so it is the default.
 */
namespace LorbeRel.Application.Core.ViewModels.Status
{
    public enum VpnStatusType
    {
        Unprotected = 0,
        Disabled,
        Connecting,
        AutoConnect,
        Protected,
        Paused,
        Failed
    }
}
