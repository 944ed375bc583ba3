using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Settings for crash reporting: usage consent, update channel, ignored exceptions and timeout.
    /// </summary>
    public interface IErrorHandlerSettings
    {
        string UpdateChannel { get; }

        /// <summary>
        /// Gates sending usage data to reporting services.
        /// </summary>
        bool CanSendUsageData();

        Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions();

        Task<string[]> GetCrashReportingIgnoredExceptionTypes();

        /// <summary>
        /// Exceptions ignored by FendaTo reporting, by known value and by type name.
        /// </summary>
        Task<KnownExceptions[]> GetFendaToIgnoredExceptions();

        Task<string[]> GetFendaToIgnoredExceptionTypes();

        Task<TimeSpan> GetBugsnagCrashReportingTimeout();
    }
}
