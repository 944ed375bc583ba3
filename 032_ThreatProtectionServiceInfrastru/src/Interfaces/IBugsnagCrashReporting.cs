/*
 * Contract for the Bugsnag wrapper. It sends an exception under a metadata category, handled by
 * default; registers the client; and flushes pending sends within a timeout.
 */
using System;
using System.Collections.Generic;

namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface IBugsnagCrashReporting
    {
        void SendException(
            Exception exceptionToSend,
            string additionalInfoCategory,
            Dictionary<string, object> additionalInfo,
            bool markExceptionAsHandled = true);

        void RegisterClient(bool catchUnhandledExceptionsManually);

        void Flush(TimeSpan timeout);
    }
}
