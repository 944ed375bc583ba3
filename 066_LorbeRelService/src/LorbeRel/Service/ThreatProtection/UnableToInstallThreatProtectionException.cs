using System;

namespace LorbeRel.Service.ThreatProtection;

/// <summary>
/// The Threat Protection service could not be installed.
/// </summary>
public class UnableToInstallThreatProtectionException : Exception
{
    public UnableToInstallThreatProtectionException(string message)
        : base(message)
    {
    }

    public UnableToInstallThreatProtectionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
