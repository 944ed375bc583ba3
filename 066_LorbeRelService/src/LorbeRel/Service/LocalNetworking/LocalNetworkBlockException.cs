using System;

namespace LorbeRel.Service.LocalNetworking;

/// <summary>
/// Blocking or unblocking the local network failed.
/// </summary>
public class LocalNetworkBlockException : Exception
{
    public LocalNetworkBlockException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
