/*
 * Exception for pipe errors whose last exception matches none of the known pipe failure types.
 */
using System;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public sealed class ThreatProtectionLiteUnknownException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteUnknownException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
