/*
 * Contract for sending exceptions with a category and extra data to a crash reporter.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public interface IBareBugsnagReporter
    {
        /// <summary>
        /// markExceptionAsHandled is true unless the caller passes false.
        /// </summary>
        void SendException(Exception exceptionToSend, string additionalInfoCategory, Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true);
        void AddGAId(string gaId);
        void DetachFromListeningExceptions();
    }
}
