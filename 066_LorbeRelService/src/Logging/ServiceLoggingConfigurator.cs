/*
 * Builds the service's logging setup in a new service collection. The console receives warnings
 * and above, and the memory logger receives information and above. File rules depend on QA mode:
 * there are separate files for each VPN technology and for several named loggers. A general
 * service file is registered last, with the name "*".
 */
using System;
using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Service.Logging;

public static class ServiceLoggingConfigurator
{
    public static IServiceCollection CreateConfiguration(bool isQa)
    {
        var loggerConfiguration = new ServiceCollection();
        loggerConfiguration.AddLogging(builder =>
        {
            builder.AddLorbeRelLegacy(configurator =>
            {
                configurator.SetQaMode(isQa);

                configurator.ToConsole(LogLevel.Warning);
                configurator.ToMemory(LogLevel.Information, "MemoryLogger", true);

                configurator.SetFileRules(isQa);
            });
        });
        return loggerConfiguration;
    }

    private static void SetFileRules(this ILogConfigurator configurator, bool isQa)
    {
        // In QA mode every file logs at Debug. Outside QA, the general, feature-config and VPN
        // files log at Information.
        var fileLogLevel = isQa ? LogLevel.Debug : LogLevel.Information;

        configurator.ConfigureVpnProcessLogging(fileLogLevel);

        // Outside QA, the grpc, connections, auditPublish and auditCalculations files drop to
        // Error. For example, an information entry from the GRPC logger is written to its own file
        // in QA but not in production mode.
        configurator.ToFile(isQa ? fileLogLevel : LogLevel.Error, ServiceLogsPaths.GetLogFilePath("grpc"),
            "GRPC", true);
        configurator.ToFile(fileLogLevel, ServiceLogsPaths.GetLogFilePath("FeatureConfig"), "ServiceFeatureConfig",
            true);
        configurator.ToFile(isQa ? fileLogLevel : LogLevel.Error,
            ServiceLogsPaths.GetLogFilePath("connections"), "ConnectionEventsLogger", true);
        configurator.ToFile(isQa ? fileLogLevel : LogLevel.Error,
            ServiceLogsPaths.GetLogFilePath("auditPublish"), "AuditPublish", true);
        configurator.ToFile(isQa ? fileLogLevel : LogLevel.Error,
            ServiceLogsPaths.GetLogFilePath("auditCalculations"), "AuditCalculationLogger", true);

        configurator.ToFile(fileLogLevel, ServiceLogsPaths.GetLogFilePath(), "*");
    }

    private static void ConfigureVpnProcessLogging(this ILogConfigurator configurator, LogLevel logLevel)
    {
        // Iterates every VpnTechnology value, so a new member of that enum gets its own file rule
        // without changes here. Each file is named from the member's description in lowercase, and
        // that description is also the logger name passed to ToFile.
        var values = Enum.GetValues(typeof(VpnTechnology));
        foreach (var value in values)
        {
            var vpnType = ((VpnTechnology)value).GetDescription();
            var logFilePath = Path.Combine(ServiceLogsPaths.ApplicationDataPath,
                vpnType.ToLowerInvariant() + "-lorberel-${shortdate}.nwl");
            configurator.ToFile(logLevel, logFilePath, vpnType);
        }
    }
}
