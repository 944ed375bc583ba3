/*
 * Turns the outcome of a server recommendations HTTP request into a ServerPickerExceptionCode for
 * analytics. A successful request whose server array is null or empty gets the empty-list code.
 * Every other result is classified by its ErrorType through the private switch below.
 */
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Servers.Api;

internal static class ConnectionAttemptAnalyticsCodeProvider
{
    /// <summary>
    /// A successful result whose Data has length 0 gives RecommendationsApiEmptyServerList.
    /// Anything else, including a successful non-empty result, is decided by ErrorType alone, for
    /// example Timeout gives RecommendationsApiTimeout.
    /// </summary>
    public static ServerPickerExceptionCode GetRecommendationsExceptionCode(HttpRequestResult<Server[]> serverRequestResult)
        => serverRequestResult is not null && serverRequestResult.IsSuccess &&
           (serverRequestResult.Data is null || serverRequestResult.Data.Length == 0)
            ? ServerPickerExceptionCode.RecommendationsApiEmptyServerList
            : MapResultErrorToServerPickerExceptionCode(serverRequestResult.ErrorType);

    private static ServerPickerExceptionCode MapResultErrorToServerPickerExceptionCode(ErrorType httpErrorType)
    {
        // ErrorType.None maps to the plain GenericFailure code, while any value not listed falls
        // to RecommendationsApiGenericFailure, so the two catch-all codes stay distinct.
        return httpErrorType switch
        {
            ErrorType.None => ServerPickerExceptionCode.GenericFailure,
            ErrorType.InvalidCredential => ServerPickerExceptionCode.RecommendationsApiInvalidCredentials,
            ErrorType.RateLimit => ServerPickerExceptionCode.RecommendationsApiRateLimit,
            ErrorType.SslError => ServerPickerExceptionCode.RecommendationsApiSslError,
            ErrorType.ConnectFailure => ServerPickerExceptionCode.RecommendationsApiConnectFailed,
            ErrorType.ServerError => ServerPickerExceptionCode.RecommendationsApiServerResolutionFailed,
            ErrorType.UntrustedCert => ServerPickerExceptionCode.RecommendationsApiUntrustedCertificate,
            ErrorType.Timeout => ServerPickerExceptionCode.RecommendationsApiTimeout,
            ErrorType.NoIpsAvailable => ServerPickerExceptionCode.RecommendationsApiNoIpsAvailable,
            ErrorType.Cancelled => ServerPickerExceptionCode.RecommendationsApiCancelled,
            _ => ServerPickerExceptionCode.RecommendationsApiGenericFailure
        };
    }
}
