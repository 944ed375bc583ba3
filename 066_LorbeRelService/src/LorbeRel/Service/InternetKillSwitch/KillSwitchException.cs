using System;

namespace LorbeRel.Service.InternetKillSwitch;

/// <summary>
/// The internet kill switch could not be applied or lifted.
/// </summary>
public class KillSwitchException : Exception
{
    public KillSwitchException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
