using System;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The Threat Protection service could not be started.
/// </summary>
public class UnableToStartThreatProtectionException : Exception
{
    public UnableToStartThreatProtectionException(string message)
        : base(message)
    {
    }

    public UnableToStartThreatProtectionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
