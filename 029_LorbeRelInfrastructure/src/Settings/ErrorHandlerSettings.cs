using System;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Crash reporting settings of the app: the user's consent and update channel from the app
/// settings, the ignored exceptions and the timeout from the remote configuration.
/// </summary>
public class ErrorHandlerSettings(
    IConsentStatusProvider consentStatusProvider,
    IAppSettingsManager appSettingsManager,
    IRemoteConfigSettingsManager remoteConfigSettings) : IErrorHandlerSettings
{
    public string UpdateChannel => appSettingsManager.Get().UpdateChannel;

    public bool CanSendUsageData() => consentStatusProvider.CanSendUsageData();

    public Task<KnownExceptions[]> GetCrashReportingIgnoredExceptions() => remoteConfigSettings.GetCrashReportingIgnoredExceptions();

    public Task<string[]> GetCrashReportingIgnoredExceptionTypes() => remoteConfigSettings.GetCrashReportingIgnoredExceptionTypes();

    public Task<KnownExceptions[]> GetFendaToIgnoredExceptions() => remoteConfigSettings.GetFendaToIgnoredExceptions();

    public Task<string[]> GetFendaToIgnoredExceptionTypes() => remoteConfigSettings.GetFendaToIgnoredExceptionTypes();

    public Task<TimeSpan> GetBugsnagCrashReportingTimeout() => remoteConfigSettings.GetBugsnagCrashReportingTimeout();
}
