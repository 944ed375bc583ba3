/*
 * Base type for errors on the pipe link, with a factory that turns a PipeError into a typed
 * exception by matching its LastException. Timeouts and cancelled pipe reads or writes become the
 * timeout subtype. Other pipe operation faults, missing handlers and refused connections become
 * the operation subtype, and anything else becomes the unknown subtype. Every message ends with
 * the caller's symptom text.
 */
using System;
using Melranex.Communication.Pipes;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public abstract class ThreatProtectionLiteException : Exception
{
    protected ThreatProtectionLiteException(string message, Exception ex)
        : base(message, ex)
    {
    }

    public static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        switch (error.LastException)
        {
            case PipeTimeoutException ex:
                return new ThreatProtectionLiteTimeoutException($"Timed out waiting, {symptom}", ex);
            // This case must stay above the plain PipeOperationException case, or a cancelled
            // operation would be reported as an operation fault instead of a timeout.
            case PipeOperationException cancelledEx when cancelledEx.IsCancelled:
                return new ThreatProtectionLiteTimeoutException("Timed out on pipe read-write, " + symptom, cancelledEx);
            case PipeOperationException operationEx:
                return new ThreatProtectionLiteOperationException($"Operation disrupted, pipe broken: {operationEx.IsPipeBroken}, {symptom}", operationEx);
            case PipeInvalidOperationException inner:
                return new ThreatProtectionLiteOperationException("Operation handler missing, " + symptom, inner);
            case PipeConnectRefusedException refusedEx:
                // PipeName may be null; the null-conditional then puts empty text between the
                // quotes.
                return new ThreatProtectionLiteOperationException($"Pipe '{error.PipeName?.BaseName}' not connected, and was '{error.WasPipeAvailable}', {symptom}", refusedEx);
            default:
                // A null LastException also lands here, because type patterns never match null.
                return new ThreatProtectionLiteUnknownException("Uncategorized 'PipeError', " + symptom, error.LastException);
        }
    }
}
