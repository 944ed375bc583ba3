/*
 * Sealed exception that wraps a shutdown failure's cause under a descriptive message.
 */
namespace ThreatProtectionService.Infrastructure;

public sealed class FailedToShutdownFeatureServiceException : Exception
{
    public FailedToShutdownFeatureServiceException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
