using System.Collections.Generic;

namespace LorbeRel.Infrastructure.CrashReporting.AppCenterCrashReporting
{
    /// <summary>
    /// Turns a report's handled flag and additional info into what the crash service takes.
    /// </summary>
    public interface IAppCenterInfoParser
    {
        string? ParseAdditionalInfo(Dictionary<string, object>? additionalInfo);

        Dictionary<string, string> ParseProperties(bool markExceptionAsHandled);
    }
}
