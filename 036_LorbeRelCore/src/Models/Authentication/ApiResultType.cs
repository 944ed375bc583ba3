namespace LorbeRel.Core.Models.Authentication
{
    /// <summary>
    /// Outcome of an API call; Unknown is the last member, so the zero default is Success.
    /// </summary>
    public enum ApiResultType
    {
        Success,
        NoInternet,
        TokenError,
        BlockedEndpoint,
        Unknown,
        ConnectionFailure,
        Invalid,
        GeoBlocked,
        Tls,
        TlsHandshake
    }
}
