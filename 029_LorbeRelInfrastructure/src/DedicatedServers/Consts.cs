namespace LorbeRel.Infrastructure.DedicatedServers;

/// <summary>
/// Error codes returned by the dedicated server API; they must match the server's values exactly.
/// </summary>
public static class Consts
{
    ///<summary> Not expected, client sending wrong form data. </summary>
    public const int InvalidFormDataErrorCode = 100101;

    ///<summary> Device was not found. </summary>
    public const int DeviceNotFoundErrorCode = 910001;

    ///<summary> Public keys don't match. </summary>
    public const int PublicKeyMismatchErrorCode = 910002;

    ///<summary> Requested server not found in our system. </summary>
    public const int ServerNotFoundErrorCode = 910003;

    ///<summary> Requested server is not online. </summary>
    public const int ServerOfflineErrorCode = 910004;

    ///<summary> Session slots for current user have been exceeded. </summary>
    public const int TooManySessionsErrorCode = 910005;

    ///<summary> Device was not registered. </summary>
    public const int DeviceNotRegisteredErrorCode = 910007;

    ///<summary> Unauthorized. </summary>
    public const int UnauthorizedErrorCode = 101301;
    /// <summary>
    /// The request IP has exceeded rate limits.
    /// </summary>
    public const int IpRateLimitsExceededErrorCode = 101401;
}
