/*
 * Sealed exception for pipe waits that time out and for pipe reads or writes that are cancelled.
 */
using System;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public sealed class ThreatProtectionLiteTimeoutException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteTimeoutException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
