/*
 * Extension methods that turn failed Meshnet results into a thrown MeshnetException, so callers
 * can handle repository failures through a single catch.
 */
using LorbeRel.Core.Errors;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Application.Core.Services.MeshNet.Service
{
    internal static class MeshnetValidatedExecution
    {
        public static MeshnetReturnStatus ExecuteWithValidate(this MeshnetReturnStatus returnStatus, MeshnetExceptionType exceptionType, string exceptionMessage)
        {
            if (returnStatus == MeshnetReturnStatus.Failed)
            {
                throw new MeshnetException(exceptionType, exceptionMessage);
            }

            // Returns the same status unchanged so the call can be chained onto an awaited result.
            return returnStatus;
        }

        public static void ExecuteWithValidate(this Result result, MeshnetExceptionType exceptionType, string exceptionMessage)
        {
            if (!result.Success)
            {
                // No inner exception is passed; the Result's error code is carried in the
                // exception.
                throw new MeshnetException(exceptionType, exceptionMessage, null, result.ErrorCode);
            }
        }

        public static MeshnetReturnStatusWithError ExecuteWithValidate(this MeshnetReturnStatusWithError returnStatus, MeshnetExceptionType exceptionType)
        {
            if (returnStatus.Status == MeshnetReturnStatus.Failed)
            {
                // The status's error text becomes the exception message and its code is kept,
                // which SafeExecute copies back into its failed result.
                throw new MeshnetException(exceptionType, returnStatus.Error, null, returnStatus.ErrorCode);
            }

            return returnStatus;
        }
    }
}
