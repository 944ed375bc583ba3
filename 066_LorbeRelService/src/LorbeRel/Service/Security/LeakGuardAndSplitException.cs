using System;

namespace LorbeRel.Service.Security;

/// <summary>
/// The leak block failed to turn on while split tunneling was enabled; reported apart from other
/// leak guard failures.
/// </summary>
public class LeakGuardAndSplitException : Exception
{
    public LeakGuardAndSplitException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
