/*
 * Reports crashes by writing only each exception's message to the error log, ignoring the HTTP
 * response, credentials, extra information and flags. The task-returning methods hand back an
 * already completed task, so awaiting callers continue at once.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public class LogCrashReporting : ICrashReporting
    {
        /// <summary>
        /// The logger is fetched once per instance for this class, and the protected field lets
        /// subclasses log through it.
        /// </summary>
        protected readonly ILog Log = LogProvider.GetCurrentClassLogger();

        public LogCrashReporting()
        {
        }

        public Task ReportValsaLiaEmptyPrivateKey(LorbeRelApiException exception, HttpResponseMessage response, ServicesCredentials serviceCredentials)
        {
            Log.Error(exception.Message);
            return Task.CompletedTask;
        }

        public void SendException(Exception e, string additionalInfoCategory, Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true)
        {
            Log.Error(e.Message);
        }

        public void SendException(Exception e, Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true)
        {
            Log.Error(e.Message);
        }

        /// <summary>
        /// A call passing only an exception resolves to this overload, because the other overloads
        /// need a dictionary argument.
        /// </summary>
        public Task SendException(Exception e, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true)
        {
            Log.Error(e.Message);
            return Task.CompletedTask;
        }
    }
}
