using System;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

public static class HttpRequestCommandExtensions
{
    /// <summary>
    /// Adjusts which failures of this request are reported as errors.
    /// </summary>
    public static HttpRequestCommand WithErrorReporting(this HttpRequestCommand command, Action<ErrorReportingSettings> configure)
    {
        configure(command.ErrorReporting);
        return command;
    }
}
