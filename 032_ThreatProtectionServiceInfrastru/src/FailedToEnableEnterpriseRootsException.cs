/*
 * Exception pairing a descriptive message with the inner exception that triggered the failure.
 */
namespace ThreatProtectionService.Infrastructure;

public class FailedToEnableEnterpriseRootsException : Exception
{
    public FailedToEnableEnterpriseRootsException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
