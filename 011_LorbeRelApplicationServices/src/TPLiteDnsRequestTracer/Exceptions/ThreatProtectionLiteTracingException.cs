/*
 * Tracing variant of the pipe error factory. A PipeServerException becomes this exception, with
 * the server's reason in the message and its data attached through WithData. Every other error
 * falls back to the mapping in the base factory, so callers get one entry point for both cases.
 */
using System;
using Melranex.Communication.Pipes;
using BrareVan.ErrorDrain.Types;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public sealed class ThreatProtectionLiteTracingException : ThreatProtectionLiteException
{
    public ThreatProtectionLiteTracingException(string message, Exception ex)
        : base(message, ex)
    {
    }

    public static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        return error.LastException switch
        {
            PipeServerException exception => new ThreatProtectionLiteTracingException("Reason: " + exception.TryGetReason() + ", " + symptom, exception).WithData(exception),
            _ => ThreatProtectionLiteException.FromPipeError(error, symptom),
        };
    }
}
