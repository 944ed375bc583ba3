using System;
using Melranex.Communication.Pipes;

namespace LorbeRel.Application.Services.TPLiteDnsRequestTracer.Exceptions;

public abstract class ThreatProtectionLiteException : Exception
{
    protected ThreatProtectionLiteException(string message, Exception ex)
        : base(message, ex)
    {
    }

    /// <summary>
    /// Maps a pipe failure to a typed exception by the kind of its last exception. The symptom text
    /// is appended to every message, so callers can say what they were doing.
    /// </summary>
    public static ThreatProtectionLiteException FromPipeError(PipeError error, string symptom)
    {
        switch (error.LastException)
        {
            case PipeTimeoutException ex:
                return new ThreatProtectionLiteTimeoutException($"Timed out waiting, {symptom}", ex);
            // This guard must stay above the plain PipeOperationException case; a cancelled read
            // or write is reported as a timeout, not as a broken operation.
            case PipeOperationException ex4 when ex4.IsCancelled:
                return new ThreatProtectionLiteTimeoutException("Timed out on pipe read-write, " + symptom, ex4);
            case PipeOperationException ex3:
                return new ThreatProtectionLiteOperationException($"Operation disrupted, pipe broken: {ex3.IsPipeBroken}, {symptom}", ex3);
            case PipeInvalidOperationException inner:
                return new ThreatProtectionLiteOperationException("Operation handler missing, " + symptom, inner);
            case PipeConnectRefusedException inner2:
                return new ThreatProtectionLiteOperationException($"Pipe '{error.PipeName?.BaseName}' not connected, and was '{error.WasPipeAvailable}', {symptom}", inner2);
            // Any other or null last exception becomes the unknown type, so this never returns
            // null.
            default:
                return new ThreatProtectionLiteUnknownException("Uncategorized 'PipeError', " + symptom, error.LastException);
        }
    }
}
