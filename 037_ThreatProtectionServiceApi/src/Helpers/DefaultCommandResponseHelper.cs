/*
 * Turns a command's outcome into a DefaultCommandResponse. The Action overload wraps its action in
 * a completed task and hands it to the Func<Task> overload, which awaits it and answers IsSuccess
 * true, or on an exception logs and reports it and answers with its message.
 */
using System;
using System.Threading.Tasks;
using gRPCContracts.Common;
using NLog;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Api.Helpers
{
    /// <summary>
    /// Runs a gRPC command and turns its outcome into a DefaultCommandResponse: success, or the
    /// exception's message after it is logged and reported.
    /// </summary>
    public static class DefaultCommandResponseHelper
    {
        public static DefaultCommandResponse Success() => new DefaultCommandResponse { IsSuccess = true };

        public static Task<DefaultCommandResponse> ExecuteAsTask(Action action, ILogger logger, ICrashReporting crashReporting) =>
            ExecuteAsTask(() =>
            {
                // The action runs inside this lambda, so its exception is thrown within the async
                // overload's try and becomes a failed response.
                action();
                return Task.CompletedTask;
            }, logger, crashReporting);

        public static async Task<DefaultCommandResponse> ExecuteAsTask(Func<Task> action, ILogger logger, ICrashReporting crashReporting)
        {
            try
            {
                await action();
                return Success();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // With a null crashReporting the exception is only logged.
                crashReporting?.SendException(ex);
                return new DefaultCommandResponse { IsSuccess = false, Error = ex.Message };
            }
        }
    }
}
