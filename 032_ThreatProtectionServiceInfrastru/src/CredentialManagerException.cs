/*
 * Exception that carries a message together with the underlying cause that produced it.
 */
namespace ThreatProtectionService.Infrastructure;

public class CredentialManagerException : Exception
{
    public CredentialManagerException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
