/*
 * Exception that keeps the underlying cause of a stop failure alongside a readable message.
 */
namespace ThreatProtectionService.Infrastructure;

public class FailedToStopFeatureServiceException : Exception
{
    public FailedToStopFeatureServiceException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
