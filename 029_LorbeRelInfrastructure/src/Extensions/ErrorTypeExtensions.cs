/*
 * Converts an authentication error kind into the HTTP result kind used by the API layer, so
 * callers work with a single set of result kinds.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Extensions;

public static class ErrorTypeExtensions
{
    public static ApiResultType ToApiResultType(this ErrorType errorType)
    {
        // Timeouts are reported as connection failures rather than as a kind of their own, and any
        // error kind not listed becomes Unknown.
        var apiResultType = errorType switch
        {
            ErrorType.Timeout => ApiResultType.ConnectionFailure,
            ErrorType.Invalid => ApiResultType.Invalid,
            ErrorType.GeoIpRestricted => ApiResultType.GeoBlocked,
            ErrorType.Tls => ApiResultType.Tls,
            ErrorType.TlsHandshake => ApiResultType.TlsHandshake,
            _ => ApiResultType.Unknown
        };

        return apiResultType;
    }
}
