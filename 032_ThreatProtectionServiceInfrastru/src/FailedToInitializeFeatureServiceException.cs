/*
 * Sealed exception that wraps a startup failure's cause under a descriptive message.
 */
namespace ThreatProtectionService.Infrastructure;

public sealed class FailedToInitializeFeatureServiceException : Exception
{
    public FailedToInitializeFeatureServiceException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
