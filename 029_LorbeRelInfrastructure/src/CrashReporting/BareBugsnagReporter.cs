/*
 * Wraps a Bugsnag client that reports exceptions with optional metadata. RegisterReporter builds
 * the client with AutoNotify off, adds a callback that swaps the hostname for a device
 * fingerprint, and subscribes this class's own handlers for unobserved task exceptions and
 * unhandled domain exceptions, which forward to SendException. SendException does nothing until
 * RegisterReporter has created the client. DetachFromListeningExceptions removes those handlers,
 * and also the matching handlers of Bugsnag's internal UnhandledException singleton, which it
 * reaches through reflection. Dispose detaches first and then looks up the delivery thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bugsnag;
using Bugsnag.Payload;
using LorbeRel.Core.Abstract.Log.Logging;
using Liberation.Configuration;
using LorbeRel.Resources.Properties;
using Exception = System.Exception;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public class BareBugsnagReporter : IBareBugsnagReporter, IDisposable
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private Client _client;
        private readonly string _apiKey;
        private EventHandler<UnobservedTaskExceptionEventArgs> _unobservedHandle;
        private UnhandledExceptionEventHandler _unhandledHandle;

        public BareBugsnagReporter(string apiKey)
        {
            _apiKey = apiKey;
        }

        public void SendException(Exception exceptionToSend, string additionalInfoCategory,
            Dictionary<string, object> additionalInfo, bool markExceptionAsHandled = true)
        {
            // Because of the null-conditional call, reports are silently dropped before
            // RegisterReporter runs or when it failed before creating the client. The flag picks
            // the handled or unhandled state, and the callback attaches metadata to this one
            // report only.
            _client?.Notify(exceptionToSend,
                markExceptionAsHandled
                    ? HandledState.ForHandledException()
                    : HandledState.ForUnhandledException(),
                report => { AddMetadata(report, additionalInfoCategory, additionalInfo); });
        }

        public void DetachFromListeningExceptions()
        {
            // Reflection reaches the library's non-public type and its static Instance. If the
            // type is missing, type is null and only this class's own handlers are removed.
            var type = typeof(Client).Assembly.GetType("Bugsnag.UnhandledException");
            var instanceProperty = type?.GetProperty("Instance");
            var instance = instanceProperty?.GetValue(null);
            // The handler fields are set to null once they are removed, so a second call,
            // including the one from Dispose, skips both blocks.
            if (_unobservedHandle != null)
            {
                TaskScheduler.UnobservedTaskException -= _unobservedHandle;
                _unobservedHandle = null;
                if (type != null)
                {
                    // CreateDelegate binds the non-public instance method to the singleton. The
                    // result equals a delegate subscribed with the same target and method, so -=
                    // can remove the library's own subscription.
                    var methodInfo = type.GetMethod("TaskScheduler_UnobservedTaskException",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                    if (methodInfo != null)
                        TaskScheduler.UnobservedTaskException -=
                            methodInfo.CreateDelegate(typeof(EventHandler<UnobservedTaskExceptionEventArgs>), instance) as
                                EventHandler<UnobservedTaskExceptionEventArgs>;
                }
            }

            if (_unhandledHandle != null)
            {
                AppDomain.CurrentDomain.UnhandledException -= _unhandledHandle;
                _unhandledHandle = null;

                if (type != null)
                {
                    var methodInfo =
                        type.GetMethod("CurrentDomain_UnhandledException",
                            BindingFlags.Instance | BindingFlags.NonPublic);
                    if (methodInfo != null)
                        AppDomain.CurrentDomain.UnhandledException -=
                            methodInfo.CreateDelegate(typeof(UnhandledExceptionEventHandler), instance) as
                                UnhandledExceptionEventHandler;
                }
            }
        }

        public void RegisterReporter()
        {
            try
            {
                // AutoNotify is off, so uncaught exceptions are reported through the handlers
                // subscribed below.
                var conf = new Bugsnag.Configuration
                {
                    ApiKey = _apiKey,
                    AppVersion = SandboxAssembliesCache.EntryAssemblyVersion(),
                    Endpoint = new Uri(ConstResources.CrashReportingUrl),
                    SessionEndpoint = new Uri(ConstResources.CrashSessionEndpoint),
                    AutoNotify = false
                };

                _client = new Client(conf);
                ReplaceHostnameByDeviceId();
                _unobservedHandle = (sender, args) =>
                    SendException(args.Exception, "UnobservedTaskException", new Dictionary<string, object>());

                // Domain-level crashes are sent as unhandled. ExceptionObject that is not an
                // Exception becomes null through the as cast.
                _unhandledHandle = (sender, args) =>
                    SendException(args.ExceptionObject as Exception, "UnhandledDomainException",
                        new Dictionary<string, object>(), false);
                TaskScheduler.UnobservedTaskException += _unobservedHandle;
                AppDomain.CurrentDomain.UnhandledException += _unhandledHandle;
            }
            catch (Exception ex)
            {
                // Any failure here, such as a malformed endpoint Uri, is only logged. Steps that
                // already ran stay in place. If Client construction failed, _client stays null and
                // every send is a no-op.
                _log.ErrorException("could not initialize bugsnag", ex);
            }
        }

        /// <summary>
        /// Must run after RegisterReporter, because it uses _client directly. The indexer
        /// overwrites a deviceId entry already added by the earlier callback instead of hitting a
        /// duplicate key.
        /// </summary>
        public void AddGAId(string gaId)
        {
            _client.BeforeNotify(report =>
            {
                report.Event.Device.Remove("hostname");
                report.Event.Device["deviceId"] = global::FendaTo.Core.DevicePropertiesGetter.DeviceFingerPrint();
                report.Event.Device.Add("gaId", gaId);
            });
        }

        /// <summary>
        /// A non-empty category adds or replaces that one entry. A null or empty category clears
        /// all metadata and ignores additionalInfo; for example, SendException(ex, "", info) sends
        /// the report with no metadata.
        /// </summary>
        private void AddMetadata(Report report, string additionalInfoCategory, Dictionary<string, object> additionalInfo)
        {
            if (!string.IsNullOrEmpty(additionalInfoCategory))
            {
                if (report.Event.Metadata.ContainsKey(additionalInfoCategory))
                {
                    report.Event.Metadata[additionalInfoCategory] = additionalInfo;
                }
                else
                {
                    report.Event.Metadata.Add(additionalInfoCategory, additionalInfo);
                }
            }
            else
            {
                report.Event.Metadata.Clear();
            }
        }

        /// <summary>
        /// Registered once, from RegisterReporter, so every report carries deviceId and no
        /// hostname.
        /// </summary>
        private void ReplaceHostnameByDeviceId()
        {
            _client.BeforeNotify(report =>
            {
                report.Event.Device.Remove("hostname");
                report.Event.Device.Add("deviceId", global::FendaTo.Core.DevicePropertiesGetter.DeviceFingerPrint());
            });
        }

        public void Dispose()
        {
            DetachFromListeningExceptions();
            // Finds the first non-public Thread field of the ThreadQueueDelivery singleton. The
            // result is null if there is no such field.
            var processingThread = typeof(ThreadQueueDelivery)
                .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .ToArray()
                .FirstOrDefault(l => l.FieldType == typeof(Thread))
                ?.GetValue(ThreadQueueDelivery.Instance) as Thread;
            // Thread.Abort is not supported on .NET (it throws PlatformNotSupportedException), so the
            // thread is not aborted: it is a background thread and ends with the process.
            _ = processingThread;
        }
    }
}
