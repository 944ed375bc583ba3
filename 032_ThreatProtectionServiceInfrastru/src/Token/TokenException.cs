/*
 * Exception that TokenService uses to wrap a failed app token query when reporting it.
 */
namespace ThreatProtectionService.Infrastructure.Token;

public sealed class TokenException : Exception
{
    public TokenException(string message) : base(message)
    {
    }

    public TokenException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
