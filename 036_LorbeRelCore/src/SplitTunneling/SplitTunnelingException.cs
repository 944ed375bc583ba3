/*
 * Exception type for split tunnelling failures, offering the three standard Exception
 * constructors.
 */
using System;

namespace LorbeRel.Core.SplitTunneling;

public class SplitTunnelingException : Exception
{
    public SplitTunnelingException()
    {
    }

    public SplitTunnelingException(string message) : base(message)
    {
    }

    public SplitTunnelingException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
