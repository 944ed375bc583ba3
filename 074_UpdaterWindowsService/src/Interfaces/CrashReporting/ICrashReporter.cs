using System;

namespace UpdaterWindowsService.Interfaces.CrashReporting
{
    /// <summary>
    /// Sends handled exceptions to crash reporting, optionally tagged with the product.
    /// </summary>
    public interface ICrashReporter
    {
        void ReportException(Exception exception);

        void ReportException(Exception exception, string product);
    }
}
