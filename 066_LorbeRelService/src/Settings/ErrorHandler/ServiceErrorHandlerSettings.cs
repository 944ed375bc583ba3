using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Service.Settings.Storage;

namespace LorbeRel.Service.Settings.ErrorHandler;

/// <summary>
/// Crash reporting settings of the service: the user's consent and update channel from the service
/// settings, the ignored exceptions and the timeout from the remote configuration.
/// </summary>
public class ServiceErrorHandlerSettings(
    ISettingsManager settingsManager,
    ISettingsStorage settingsStorage,
    IServiceRemoteConfigSettings remoteConfigSettings) : IErrorHandlerSettings
{
    public string UpdateChannel => settingsStorage.Load().UpdateChannel;

    public bool CanSendUsageData() => settingsManager.GetCanSendAnonymousData();

    public Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions() => remoteConfigSettings.GetBugsnagIgnoredExceptions();

    public Task<string[]> GetCrashReportingIgnoredExceptionTypes() => remoteConfigSettings.GetBugsnagIgnoredExceptionTypes();

    public Task<KnownExceptions[]> GetFendaToIgnoredExceptions() => remoteConfigSettings.GetFendaToIgnoredExceptions();

    public Task<string[]> GetFendaToIgnoredExceptionTypes() => remoteConfigSettings.GetFendaToIgnoredExceptionTypes();

    public Task<TimeSpan> GetBugsnagCrashReportingTimeout() => remoteConfigSettings.GetBugsnagCrashReportingTimeout();
}
