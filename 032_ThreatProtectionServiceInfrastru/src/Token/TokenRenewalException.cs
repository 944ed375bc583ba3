/*
 * Exception that TokenService uses to wrap any failure in its renewal flow before logging it.
 */
namespace ThreatProtectionService.Infrastructure.Token;

public sealed class TokenRenewalException : Exception
{
    public TokenRenewalException(string message) : base(message)
    {
    }

    public TokenRenewalException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
