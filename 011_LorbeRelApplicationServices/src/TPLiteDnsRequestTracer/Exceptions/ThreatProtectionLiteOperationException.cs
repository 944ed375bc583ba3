/*
 * Exception for disrupted pipe operations, missing operation handlers and refused pipe
 * connections.
 */
using System;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public class ThreatProtectionLiteOperationException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteOperationException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
