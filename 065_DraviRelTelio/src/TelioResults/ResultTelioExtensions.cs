/*
 * Turns TelioResult codes into this library's error handling. The awaited form returns on ResOk
 * and otherwise throws a ResultException, while the synchronous helpers produce Result<bool> or
 * Result<T> errors. Every failure wraps a FailTelioCallError with the method name, the arguments
 * turned into strings, and the TelioMethodError code.
 */
using System.Threading.Tasks;
using DraviRel.Telio.Results;
using DraviRel.Telio.Entities.Errors;

using static DraviRel.Telio.Results.ResultExtensions;

namespace DraviRel.Telio.TelioResults
{
    public static class ResultTelioExtensions
    {
        public static async Task ValidateTelioCall(this Task<TelioResult> telioResult, string methodName, params object[] arguments)
        {
            // Awaiting first means an exception from the underlying task propagates unchanged
            // instead of being wrapped.
            var result = await telioResult;
            if (result == TelioResult.ResOk)
                return;

            throw new ResultException(new FailTelioCallError(methodName, arguments.ObjectsToStrings(), result), ErrorCode.TelioMethodError);
        }

        /// <summary>
        /// Returns true on failure, so callers can write if (code.FailTelioCall(..., out var r))
        /// return r; on success result holds Ok(true) and the method returns false.
        /// </summary>
        public static bool FailTelioCall(this TelioResult telioResult, string methodName, out Result<bool> result, params object[] arguments)
        {
            if (telioResult == TelioResult.ResOk)
            {
                result = Result<bool>.Ok(true);
                return false;
            }

            result = NewTelioCallError<bool>(telioResult, methodName, arguments);
            return true;
        }

        public static Result<T> NewTelioCallError<T>(TelioResult telioResult, string methodName, params object[] arguments)
            => Result<T>.ErrorObject(new FailTelioCallError(methodName, arguments.ObjectsToStrings(), telioResult), ErrorCode.TelioMethodError);
    }
}
