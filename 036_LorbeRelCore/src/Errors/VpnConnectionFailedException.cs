using System;

namespace LorbeRel.Core.Errors;

/// <summary>
/// A failed VPN connection, sent to crash reporting with the error the service gave.
/// </summary>
public class VpnConnectionFailedException : Exception
{
    public VpnConnectionFailedException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// The protocol of the failed connection, when known.
    /// </summary>
    public string Protocol { get; init; }
}
