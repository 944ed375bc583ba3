using System;

namespace LorbeRel.Core.Errors;

/// <summary>
/// A VPN connection that timed out, sent to crash reporting apart from other connection failures.
/// </summary>
public class VpnConnectionTimeoutException : Exception
{
    public VpnConnectionTimeoutException(string message)
        : base(message)
    {
    }
}
