/*
 * Decides for each exception whether to report it, and offers an async refresh of the ignored
 * exceptions.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CrashReporting.FendaToCrashReporting;

public interface IFendaToExceptionReportFilter
{
    bool ShouldReport(Exception ex);

    Task UpdateIgnoredExceptions();
}
