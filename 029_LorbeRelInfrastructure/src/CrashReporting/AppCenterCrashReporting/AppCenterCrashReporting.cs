/*
 * Sends an exception to App Center Crashes as a tracked error, but only when the shared feature
 * config says App Center crash reporting is enabled and the App Center SDK is configured. The
 * parser turns the handled flag into the error's properties and flattens the additional info into
 * a text attachment. Any failure inside the method switches the SDK off and is logged instead of
 * being rethrown.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CrashReporting.AppCenterCrashReporting
{
    public class AppCenterCrashReporting : ICrashReportingClient
    {
        private readonly IAppCenterInfoParser _parser;
        private readonly ILogger<AppCenterCrashReporting> _logger;
        private readonly ISharedFeatureConfig _featureConfig;

        public AppCenterCrashReporting(IAppCenterInfoParser parser, ILogger<AppCenterCrashReporting> logger, ISharedFeatureConfig featureConfig)
        {
            _parser = parser;
            _logger = logger;
            _featureConfig = featureConfig;
        }

        public async Task SendException(
            Exception e,
            Dictionary<string, object>? additionalInfo,
            bool updateIgnoredErrors = true,
            bool markExceptionAsHandled = true)
        {
            try
            {
                if (!await _featureConfig.IsAppCenterCrashReportingEnabled().ConfigureAwait(false))
                {
                    return;
                }

                // When the SDK has not been configured, the report is dropped without any error.
                if (AppCenter.Configured)
                {
                    Crashes.TrackError(
                        e,
                        _parser.ParseProperties(markExceptionAsHandled),
                        ErrorAttachmentLog.AttachmentWithText(_parser.ParseAdditionalInfo(additionalInfo), null));
                }
            }
            catch (Exception ex)
            {
                // The SDK is switched off before logging. Because the exception is swallowed here,
                // SendException completes normally for its caller.
                await AppCenter.SetEnabledAsync(false).ConfigureAwait(false);
                _logger.LogError(ex, "Failed to report error");
            }
        }
    }
}
