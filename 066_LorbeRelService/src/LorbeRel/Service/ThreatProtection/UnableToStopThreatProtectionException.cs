using System;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The Threat Protection service could not be stopped.
/// </summary>
public class UnableToStopThreatProtectionException : Exception
{
    public UnableToStopThreatProtectionException(string message)
        : base(message)
    {
    }

    public UnableToStopThreatProtectionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
