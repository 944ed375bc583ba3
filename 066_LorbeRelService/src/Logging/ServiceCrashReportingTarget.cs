/*
 * Passes HTTP error reports to crash reporting, and calls the factory on each Report to get the
 * crash reporter instead of getting it at construction.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Logging;

internal class ServiceCrashReportingTarget : IHttpErrorReportingTarget
{
    private readonly Func<ICrashReporting> _crashReporting;

    public ServiceCrashReportingTarget(Func<ICrashReporting> crashReporting)
    {
        _crashReporting = crashReporting;
    }

    public Task Report(Exception exception)
    {
        return _crashReporting.Invoke().SendException(exception);
    }
}
