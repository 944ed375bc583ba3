/*
 * Sets up NLog file logging. Configure sends every logger to one file, while
 * ConfigureServiceLogging adds per-process files and a feature-config file ahead of a catch-all
 * service file. Both get their targets from CreateAsyncFileTarget, which wraps a size-archived
 * file target in an async wrapper and registers it on the configuration. Each Configure call
 * replaces the global NLog configuration, so the later call wins. The unhandled-exception hook
 * logs the exception and then flushes the queued async writes.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Logging;

namespace LorbeRel.Logging.NLog
{
    public static class LorbeRelLogConfiguration
    {
        public static void Configure(string logFilePath)
        {
            global::NLog.Config.LoggingConfiguration configuration = new global::NLog.Config.LoggingConfiguration();

            global::NLog.Targets.Wrappers.AsyncTargetWrapper asyncTarget = CreateAsyncFileTarget(configuration, logFilePath);

            global::NLog.Config.LoggingRule fileRule = new global::NLog.Config.LoggingRule("*", GetLogLevel(), asyncTarget);

            configuration.LoggingRules.Add(fileRule);

            // Assigning the configuration activates it and drops any earlier one.
            global::NLog.LogManager.Configuration = configuration;
        }

        public static void ConfigureServiceLogging(
            string logFilePath,
            Dictionary<string, string> vpnProcessFilePathTemplates)
        {
            global::NLog.Config.LoggingConfiguration configuration = new global::NLog.Config.LoggingConfiguration();

            // Rules are evaluated in the order added, and none of these is final, so these loggers
            // also reach the service file through the catch-all rule added below.
            foreach (KeyValuePair<string, string> vpnProcessPath in vpnProcessFilePathTemplates)
            {
                global::NLog.Targets.Wrappers.AsyncTargetWrapper asyncVpnTarget =
                CreateAsyncFileTarget(configuration, vpnProcessFilePathTemplates[vpnProcessPath.Key]);
                global::NLog.Config.LoggingRule vpnProcessRule = new global::NLog.Config.LoggingRule(vpnProcessPath.Key, GetLogLevel(), asyncVpnTarget);
                // A firewall rule is added for each dictionary entry, so firewall messages are
                // written to every process file.
                global::NLog.Config.LoggingRule firewallRule = new global::NLog.Config.LoggingRule("Liberation.Native.Firewall.Net", GetLogLevel(), asyncVpnTarget);
                configuration.LoggingRules.Add(vpnProcessRule);
                configuration.LoggingRules.Add(firewallRule);
            }

            // The ${shortdate} layout is rendered at write time, giving one feature-config file
            // per day.
            string featureConfigLogFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "LorbeRel", "logs/service-${shortdate}-FeatureConfig.nwl");
            global::NLog.Targets.Wrappers.AsyncTargetWrapper featureConfigTarget = CreateAsyncFileTarget(configuration, featureConfigLogFilePath);
            global::NLog.Config.LoggingRule featureConfigRule = new global::NLog.Config.LoggingRule("ServiceFeatureConfig", GetLogLevel(), featureConfigTarget)
            {
                // Final stops rule matching here, so ServiceFeatureConfig messages skip the
                // catch-all rule and stay out of the service file.
                Final = true
            };
            configuration.LoggingRules.Add(featureConfigRule);

            global::NLog.Targets.Wrappers.AsyncTargetWrapper serviceTarget = CreateAsyncFileTarget(configuration, logFilePath);
            global::NLog.Config.LoggingRule serviceRule = new global::NLog.Config.LoggingRule("*", GetLogLevel(), serviceTarget);
            configuration.LoggingRules.Add(serviceRule);

            global::NLog.LogManager.Configuration = configuration;
        }

        public static void RegisterAppDomainUnhandledExceptionLogging()
        {
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(LogUnhandledException);
        }

        private static global::NLog.Targets.Wrappers.AsyncTargetWrapper CreateAsyncFileTarget(
            global::NLog.Config.LoggingConfiguration configuration,
            string logFilePath)
        {
            const string fileTargetName = "fileTarget";
            // 10 × 1024 × 1024 = 10,485,760 bytes; above this size the file is archived under a
            // sequence number.
            const long maxFileSize = 10L * 1024 * 1024;
            const int maxArchiveFiles = 14;

            global::NLog.Targets.FileTarget fileTarget = new global::NLog.Targets.FileTarget()
            {
                FileName = logFilePath,
                ArchiveNumbering = "Sequence", // NLog 6: the mode is given by name
                ArchiveAboveSize = maxFileSize,
            };

            // The when block adds the thread name only if it is set: thread 7 named Worker gives
            // [7-Worker], and an unnamed thread gives [7].
            fileTarget.Layout = "${longdate} ${uppercase:${level}} [${threadid}${when:when='${threadname}'=='':else=-${threadname}}] ${callsite:includeNamespace=false:methodName=false} ${message} ${exception:format=ToString}";

            // Only the 14 newest archives are kept.
            fileTarget.MaxArchiveFiles = maxArchiveFiles;

            global::NLog.Targets.Wrappers.AsyncTargetWrapper asyncTarget = new global::NLog.Targets.Wrappers.AsyncTargetWrapper(fileTargetName, fileTarget);

            configuration.AddTarget(asyncTarget);

            return asyncTarget;
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LogProvider.GetCurrentClassLogger().Error(string.Format(LorbeRel.Resources.Properties.Exceptions.UnhandledException, e.ExceptionObject));
            // Waits up to 5000 ms so messages still queued in the async wrappers, including this
            // one, are written before the process exits.
            global::NLog.LogManager.Flush(5000);
        }

        /// <summary>
        /// All rules use Info as the minimum level, so Debug and Trace messages are dropped.
        /// </summary>
        private static global::NLog.LogLevel GetLogLevel()
        {
            return global::NLog.LogLevel.Info;
        }
    }
}
