/*
 * Two exception reporting switches for HTTP processor errors, both on by default.
 */
namespace LorbeRel.Core.Models.Settings;

public class ExceptionsReportingFeatureConfig
{
    public bool IsHttpProcessorBlockedEndpointExceptionReportingEnabled { get; set; } = true;
    public bool IsHttpProcessorTimeoutExceptionReportingEnabled { get; set; } = true;
}
