/*
 * Sends exceptions to a Bugsnag client that is configured with the given API key and the executing
 * assembly's version. RegisterReporter builds the client and hooks both unobserved task exceptions
 * and unhandled AppDomain exceptions, routing each into ReportException. Callers can also report
 * directly, optionally tagging a product name in metadata.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Bugsnag;
using NLog;
using UpdaterWindowsService.Interfaces.CrashReporting;

namespace UpdaterWindowsService.CrashReporting
{
    public class BugsnagReporter : ICrashReporter
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Both fields are static, so every instance shares them, and a newer constructor call
        /// replaces the key used by the next RegisterReporter.
        /// </summary>
        private static Client _client;
        private static string _apiKey;

        public BugsnagReporter(string apiKey)
        {
            _apiKey = apiKey;
        }

        /// <summary>
        /// Must run before ReportException; if setup fails, the error is only logged and the client
        /// stays null.
        /// </summary>
        public void RegisterReporter()
        {
            try {
                // The version comes from parsing the assembly's full name, so AppVersion matches
                // the built assembly.
                AssemblyName appName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
                
                _client = new Client(new Configuration
                {
                    ApiKey = _apiKey,
                    AppVersion = appName.Version.ToString(),
                    Endpoint = new Uri("https://crash-reports.example")
                });

                // Handlers are added on every call, so registering twice reports each crash twice.
                TaskScheduler.UnobservedTaskException += HandleUnobservedException;
                AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            }
            catch (Exception e)
            {
                _logger.Error(e, "could not initialize bugsnag");
            }            
        }

        public void ReportException(Exception exceptionToSend)
        {
            _client.Notify(exceptionToSend);
        }

        public void ReportException(Exception exceptionToSend, string product)
        {
            _client.Notify(exceptionToSend, report =>
            {
                // The product name is stored under the "additionalInfo" metadata section with the
                // key "productName".
                report.Event.Metadata.Add("additionalInfo", new Dictionary<string, string>()
                {
                    { "productName", product }
                });
            });
        }

        private void HandleUnobservedException(object sender, UnobservedTaskExceptionEventArgs args)
        {
            ReportException(args.Exception);
        }

        private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // ExceptionObject need not be an Exception, in which case the cast yields null and
            // null is passed on.
            ReportException(args.ExceptionObject as Exception);
        }
    }
}
