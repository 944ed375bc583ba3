/*
 * Describes asynchronous reads of remotely supplied settings: several boolean switches, two lists
 * of KnownExceptions to ignore, a crash-reporting timeout and threshold count, and a URL string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;

namespace LorbeRel.Service.Settings;

public interface IRemoteConfigSettings
{
    Task<bool> GetIpv6EnableDisableMode();
    Task<bool> GetInitializeAllAdapters();
    Task<bool> GetCleanNlAdapters();
    Task<IEnumerable<KnownExceptions>> GetFendaToIgnoredExceptions();
    Task<IEnumerable<KnownExceptions>> GetBugsnagIgnoredExceptions();
    Task<bool> StartNordlwf();
    Task<System.TimeSpan> GetBugsnagCrashReportingTimeout();
    Task<int> GetBugsnagCrashReportingThresholdCount();
    Task<string> GetApplyticsUrl();
}
