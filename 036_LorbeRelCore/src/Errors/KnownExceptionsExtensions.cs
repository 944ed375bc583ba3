/*
 * Holds a default set of KnownExceptions categories under the name DefaultIgnoredExceptions. The
 * array is public and static, so every reader shares the same instance.
 */
namespace LorbeRel.Core.Errors;

public static class KnownExceptionsExtensions
{
    /// <summary>
    /// readonly fixes only the array reference: writing to an element changes the shared set for
    /// every reader. No category appears twice, and the order carries no meaning in the code here.
    /// </summary>
    public static readonly KnownExceptions[] DefaultIgnoredExceptions =
    {
        KnownExceptions.FailedToGetServers,
        KnownExceptions.FailedToGetServersLoads,
        KnownExceptions.NotEnoughQuota,
        KnownExceptions.Size,
        KnownExceptions.VpnConnectionFailed,
        KnownExceptions.VpnConnectionFailedOpenVpn,
        KnownExceptions.NoInternet,
        KnownExceptions.BlockedEndpoint,
        KnownExceptions.DesktopCompositionDisabled,
        KnownExceptions.SplitTunneling,
        KnownExceptions.RenewalTokenExpired,
        KnownExceptions.AppDomainUnloadedException,
        KnownExceptions.MqttConnectionIssue,
        KnownExceptions.UnauthorizedThreatProtectionJsonAccess,
        KnownExceptions.GrpcException,
        KnownExceptions.WinDivertException,
        KnownExceptions.NoAdaptersFoundException,
        KnownExceptions.WrongAdapterInfoException,
        KnownExceptions.ThreatProtectionStartFailedAfterRetries,
        KnownExceptions.VulnerabilityDetectionRetrievalFailedException,
        KnownExceptions.SubscriptionDetailsException,
    };
}
