/*
 * Reports caught exceptions to crash analytics, either as named fields with optional defaults or
 * as a free-form key-value payload.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.Analytics;

public interface ICrashAnalytics
{
    void CatchException(string message, string name, int code = 0, string developerNote = "", int arbitraryIntegerValue = 0);

    void CatchExceptionDebug(Dictionary<string, object> payloadData);
}
