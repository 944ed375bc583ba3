namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// Why an HTTP request failed.
/// </summary>
public enum ErrorType
{
    None,
    InvalidCredential,
    RateLimit,
    SslError,
    ConnectFailure,
    ServerError,
    UntrustedCert,
    Timeout,
    NoIpsAvailable,
    Cancelled,
    TaskCanceled,
    Unknown,
    Invalid,
    GeoIpRestricted,
    Tls,
    TlsHandshake
}
