using System;

namespace LorbeRel.Service.Security;

/// <summary>
/// A leak guard step failed; reported with the step and the filter driver service state when known.
/// </summary>
public class LeakGuardException : Exception
{
    public LeakGuardException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public LeakGuardException(string message, Exception innerException, string methodName, string serviceStatus)
        : base(message, innerException)
    {
        MethodName = methodName;
        ServiceStatus = serviceStatus;
    }

    public string MethodName { get; }

    public string ServiceStatus { get; }
}
