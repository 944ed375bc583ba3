using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ErrorHandling;

/// <summary>
/// Kept only for existing callers; the attribute gives the logging path to use instead.
/// </summary>
[Obsolete("Logging from LoggerExtensions class should be used")]
public interface ICrashReporting
{
    /// <summary>
    /// Both flags default to true, so by default ignored errors are updated and the exception is
    /// marked as handled.
    /// </summary>
    [Obsolete("LogErrorReport should be used instead")]
    Task SendException(Exception e, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true);

    /// <summary>
    /// With a category naming the additional information sent along (e.g. the graphics driver
    /// details when the app window's chrome fails). A reporter without its own overload sends the
    /// exception alone.
    /// </summary>
    [Obsolete("LogErrorReport should be used instead")]
    void SendException(Exception e, string additionalInfoCategory, Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true) =>
        SendException(e, updateIgnoredErrors, markExceptionAsHandled);
}
