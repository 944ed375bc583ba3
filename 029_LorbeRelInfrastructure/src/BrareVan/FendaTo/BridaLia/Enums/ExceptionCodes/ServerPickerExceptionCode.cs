/*
 * Codes for server picker failures, most of them raised by the recommendations API call; Unknown
 * is the first member and so the default value.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum ServerPickerExceptionCode
{
    Unknown,
    GenericFailure,
    RecommendationsApiGenericFailure,
    RecommendationsApiEmptyServerList,
    RecommendationsApiInvalidCredentials,
    RecommendationsApiRateLimit,
    RecommendationsApiSslError,
    RecommendationsApiConnectFailed,
    RecommendationsApiServerResolutionFailed,
    RecommendationsApiUntrustedCertificate,
    RecommendationsApiTimeout,
    RecommendationsApiNoIpsAvailable,
    RecommendationsApiCancelled
}
