using System;
using System.Linq;
using System.Threading.Tasks;
using DraviRel.Telio.Entities.Errors;
using Newtonsoft.Json;

namespace DraviRel.Telio.Results
{
    /// <summary>
    /// Helpers for writing exception-free code with <see cref="Result{TValue}"/>.
    /// </summary>
    public static class ResultExtensions
    {
        /// <summary>
        /// Returns success result. Helper attach Result to current value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Result<T> OkResult<T>(this T value) => Result<T>.Ok(value);

        /// <summary>
        /// Maps tuple of (message, errorCode) to error Result state.
        /// </summary>
        public static Result<T> AsError<T>(this (string Message, ErrorCode ErrorCode) message) => Result<T>.Error(message.Message, message.ErrorCode);

        /// <summary>
        /// Throws if arguments or any element is null.
        /// </summary>
        public static string[] ObjectsToStrings(this object[] arguments) => arguments.Select(a => a.ToString()).ToArray();

        /// <summary>
        /// Helper method to filter call results.
        /// </summary>
        /// <param name="callResult">Source result</param>
        /// <param name="methodName">Source method name</param>
        /// <param name="invokeResult">Pointer where result must be saved.</param>
        /// <param name="arguments">List of source function arguments.</param>
        /// <returns>True if there is error. Otherwise false because Value can be empty.</returns>
        public static bool FailResultCall<T>(this Result<T> callResult, string methodName, out Result<T> invokeResult, params object[] arguments)
        {
            if (callResult.IsSuccess)
            {
                invokeResult = callResult;
                return false;
            }

            // The original error code is kept so the failure category survives the extra nesting.
            invokeResult = Result<T>.ErrorObject(new FailCallMethodError(methodName, ObjectsToStrings(arguments), callResult.ErrorMessage),
                callResult.ErrorMessage.ErrorCode);
            return true;
        }

        /// <summary>
        /// Newtonsoft default settings; null or malformed input behaves as JsonConvert does.
        /// </summary>
        internal static T JsonToObject<T>(this string message)
        {
            return JsonConvert.DeserializeObject<T>(message);
        }

        internal static string ToJson(this object instance)
        {
            return JsonConvert.SerializeObject(instance);
        }

        /// <summary>
        /// Check if Result of any type lend to <see cref="ResultException"/>,
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="result"></param>
        /// <param name="contextErrorPrefix">Error context information.</param>
        /// <exception cref="ResultException">Thrown when there is an error in <see cref="Result{TValue}"/> state.</exception>
        /// <returns></returns>
        public static T ValidateResultOrThrow<T>(this Result<T> result, params object[] contextErrorPrefix)
        {
            if (!result.IsSuccess)
            {
                if (contextErrorPrefix.Length > 0)
                {
                    // The message is the full "Code: Message" text, so the code appears both in
                    // the text and in ErrorCode.
                    throw new ResultException(new ErrorMessage($"{result.ErrorMessage} ({string.Join(" ", contextErrorPrefix)})", result.ErrorMessage.ErrorCode));
                }
                throw new ResultException(result.ErrorMessage);
            }

            // Implicit conversion to T; safe here because IsSuccess was checked.
            return result;
        }

        /// <summary>
        /// Awaits the task and validates; a faulted task rethrows its own exception rather than
        /// ResultException.
        /// </summary>
        public static async Task<T> ValidateResultOrThrow<T>(this Task<Result<T>> result, params object[] contextErrorPrefix) => (await result).ValidateResultOrThrow(contextErrorPrefix);
    }
}
