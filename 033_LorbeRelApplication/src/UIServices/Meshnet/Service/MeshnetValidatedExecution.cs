/*
 * Extension methods that check meshnet return statuses and Result values and throw
 * MeshnetException on failure. Failures whose error code is in a fixed list are sent to developer
 * analytics instead, and the call returns normally. Callers such as the meshnet refresher rely on
 * that split. Listed codes let them continue and branch on the result, while any other code
 * escapes as an exception carrying the message, type and error code.
 */
#nullable enable
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Functional;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Meshnet.Service;

internal static class MeshnetValidatedExecution
{
    /// <summary>
    /// Error codes in this array are reported through developer analytics, not thrown. A failing
    /// code outside it always throws.
    /// </summary>
    private static int[] _errorCodesForAnalytics =
        {
            101120,
            100104,
            101112,
            101111,
            101108,
            101116,
            101118,
            101101
        };

    /// <summary>
    /// A failed status (the service's Error or Failure, or UnspecifiedFailure) throws; every other
    /// status is returned unchanged, and no analytics are sent.
    /// </summary>
    public static LorbeRel.Core.Meshnet.MeshnetReturnStatus ExecuteWithValidate(this LorbeRel.Core.Meshnet.MeshnetReturnStatus returnStatus,
        MeshnetExceptionType exceptionType, string exceptionMessage)
    {
        if (returnStatus is LorbeRel.Core.Meshnet.MeshnetReturnStatus.Error or LorbeRel.Core.Meshnet.MeshnetReturnStatus.Failure
            or LorbeRel.Core.Meshnet.MeshnetReturnStatus.UnspecifiedFailure)
        {
            // The exception message joins the caller's text and the type, for example "Failed to
            // refresh Meshnet. Type: UnknownError".
            throw new MeshnetException(exceptionType, $"{exceptionMessage}. Type: {exceptionType}");
        }

        return returnStatus;
    }

    /// <summary>
    /// A successful Result returns at once. A failure with a listed code only sends analytics. Any
    /// other failure throws with the error message and code.
    /// </summary>
    public static void ExecuteWithValidate(this Result result, MeshnetExceptionType exceptionType, string exceptionMessage, IDeveloperAnalytics analytics)
    {
        if (result.Success)
        {
            return;
        }

        if (ThrowExceptionOrSendAnalytic(result.ErrorCode, result.Error, analytics))
        {
            throw new MeshnetException(exceptionType,
            $"{exceptionMessage}. Type: {exceptionType}. Error message: {result.Error}. Error code: {result.ErrorCode}",
            null,
            result.ErrorCode);
        }
    }

    /// <summary>
    /// Returns true on success and false when the failure was only reported to analytics. Other
    /// failures throw, and the exception also carries the result's UsedUrl.
    /// </summary>
    public static bool ExecuteWithValidate<T>(this Result<T> result, MeshnetExceptionType exceptionType, string exceptionMessage, IDeveloperAnalytics analytics)
    {
        if (result.Success)
        {
            return true;
        }

        if (ThrowExceptionOrSendAnalytic(result.ErrorCode, result.Error, analytics))
        {
            throw new MeshnetException(exceptionType,
            $"{exceptionMessage}. Type: {exceptionType}. Error message: {result.Error}. Error code: {result.ErrorCode}",
            null,
            result.ErrorCode,
            result.UsedUrl);
        }

        return false;
    }

    public static LorbeRel.Core.Meshnet.MeshnetReturnStatusWithError ExecuteWithValidate(this LorbeRel.Core.Meshnet.MeshnetReturnStatusWithError returnStatus,
        MeshnetExceptionType exceptionType, IDeveloperAnalytics analytics)
    {
        // The second if is the only body of this one, so a code check happens only for
        // UnspecifiedFailure. Every other status, Error and Failure included, is returned
        // unchanged without analytics or an exception.
        if(returnStatus.Status == LorbeRel.Core.Meshnet.MeshnetReturnStatus.UnspecifiedFailure)
        if (ThrowExceptionOrSendAnalytic(returnStatus.ErrorCode, returnStatus.Error, analytics))
        {
            throw new MeshnetException(exceptionType, $"{returnStatus.Error}. Error code: {returnStatus.ErrorCode}",
                null,
                returnStatus.ErrorCode);
        }

        return returnStatus;
    }

    /// <summary>
    /// Returns false after sending an analytics event for a listed code, and true to tell the
    /// caller to throw.
    /// </summary>
    private static bool ThrowExceptionOrSendAnalytic(int errorCode, string errorMessage, IDeveloperAnalytics analytics)
    {
        if (_errorCodesForAnalytics.ContainsInArray(errorCode))
        {

            analytics.SendDeveloperAnalyticsEvent($"Meshnet error: {errorMessage} with code: {errorCode}", Microsoft.Extensions.Logging.LogLevel.Error);
            return false;
        }

        return true;
    }
}
