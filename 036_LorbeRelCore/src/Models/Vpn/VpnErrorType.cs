/*
 * Lists VPN error kinds, implicitly numbered from NetshError at 0 to TimedOut at 41, with one
 * alias and one pinned value.
 */
namespace LorbeRel.Core.Models.Vpn
{
   public enum VpnErrorType
   {
       /// <summary>
       /// The first thirteen names match VpnErrorTypeProxy, where each is one higher (NetshError is
       /// 1 there), so convert between the two by name.
       /// </summary>
       NetshError,
       AuthorizationError,
       TapAdapterInUserError,
       NoTapAdaptersError,
       TapRequiresUpdateError,
       TimeoutError,
       Unknown, 
       ValsaliaAdapterNotReady,
       ConnectedWithError,
       TelioCommandLine,
       TelioMethodCall,
       TelioDllLoad,
       TelioMagicDns,
       TimeOut,
       AuthError,
       CannotConnectToVpnServer,
       ExitNodeVpnServer,
       AutoConnectFailed,

       // Members the application's callers use
       AuthenticationError,
       AuthenticationFailed,
       OpenVpn1DaemonNotRunning,
       OpenVpnAuthFailed,
       OpenVpnKeyExchangeFailed,
       OpenVpnMfaVerificationTimeout,
       OpenVpnResolveHostNotFound,
       OpenVpnServerNotFound,
       OpenVpnTlsHandshakeFailed,
       TelioAdapterFailedToConfigure,
       TelioFailedToGetOpenVpnInterface,
       TelioOpenVpnFailedToGetProbablyRunningService,
       TelioOpenVpnFailedToStopService,
       TelioTelioAllowedIpValueBufferTooSmall,
       TelioTelioBuilderCannotBeDuplicated,
       TelioTelioFailedToAddATelioNode,
       TelioTelioFailedToConnectToTelioNode,
       TelioTelioFailedToRegisterEventCallback,
       TelioTelioFailedToStart,
       TelioTelioNodeIpv4Invalid,
       TelioTelioPreSharedKeyIsInvalid,
       TelioTelioPubKeyIsInvalid,
       TelioUnableToConfigureBypassRoutes,
       TimedOut,
       /// <summary>
       /// Timeout aliases TimeOut (13), so both names parse to 13 and either may be printed for it.
       /// </summary>
       Timeout = TimeOut,
       /// <summary>
       /// Unhandled is set to 42, the number right after TimedOut (41), so no two distinct names
       /// share a value apart from the alias.
       /// </summary>
       Unhandled = 42
   }
}
