/*
 * Wraps a Bugsnag client whose reports go through one flushable delivery object, so a caller can
 * wait for sends still in flight. The constructor builds the client. SendException notifies it as
 * handled or unhandled, with a callback that adds the caller's metadata and a device-based user
 * id. Flush waits on the delivery. Every report also passes through two BeforeNotify middlewares:
 * stack trace replacement and device data rewriting. AutoNotify is off, so the client does not
 * report unhandled exceptions on its own.
 */
using Bugsnag;
using Bugsnag.Payload;
using FendaTo.Core;
using System;
using System.Collections.Generic;
using ThreatProtectionService.Core.Resources;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.CrashReporting.BugsnagCrashReporting
{
    public class BugsnagCrashReporting
        : IBugsnagCrashReporting
    {
        private Client? _client;
        /// <summary>
        /// Created once per instance and handed to each client RegisterClient builds, so Flush also
        /// waits on reports sent by a client that a later registration has replaced.
        /// </summary>
        private readonly FlushableBugsnagDelivery _delivery = new FlushableBugsnagDelivery();

        public BugsnagCrashReporting()
        {
            RegisterClient(catchUnhandledExceptionsManually: true);
        }

        public void SendException(
            System.Exception exceptionToSend,
            string additionalInfoCategory,
            Dictionary<string, object> additionalInfo,
            bool markExceptionAsHandled = true)
        {
            // The callback runs AddMetadata on this one report before it is delivered.
            _client?.Notify(exceptionToSend, (markExceptionAsHandled ? HandledState.ForHandledException() : HandledState.ForUnhandledException()), (report => { AddMetadata(report, additionalInfoCategory, additionalInfo); }));
        }

        public void RegisterClient(bool catchUnhandledExceptionsManually)
        {
            Configuration configuration = new Configuration()
            {
                ApiKey = ConstResources.BugsnagApiKey,
                AppVersion = BrareVan.Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyVersion(),
                Endpoint = new Uri(ConstResources.BugsnagEndpoint),
                SessionEndpoint = new Uri(ConstResources.BugsnagSessionEndpoint),
                AutoNotify = false
            };

            _client = new Client(configuration, _delivery);
            // Both middlewares are registered on each new client, so a second RegisterClient call
            // gets the same report processing.
            _client.BeforeNotify(StackTraceReplacer.Middleware);
            _client.BeforeNotify(DeviceMiddleware);
        }

        public void Flush(TimeSpan timeout)
        {
            _delivery.Flush(in timeout);
        }

        /// <summary>
        /// Swaps the machine hostname for a device fingerprint. If the fingerprint lookup throws,
        /// Guid.Empty is stored instead, so the hostname is still removed and the report still goes
        /// out.
        /// </summary>
        public static void DeviceMiddleware(Report report)
        {
            try
            {
                report.Event.Device.Add("deviceId", DevicePropertiesGetter.DeviceFingerPrint());
                report.Event.Device.Remove("hostname");
            }
            catch
            {
                report.Event.Device.Add("deviceId", Guid.Empty);
                report.Event.Device.Remove("hostname");
            }
        }

        /// <summary>
        /// A null or empty category clears all metadata instead of adding it. With "ADDITIONAL
        /// INFO", the dictionary is stored under that key. The user is created if absent, and its
        /// id is always set to the device fingerprint.
        /// </summary>
        private void AddMetadata(Report report, string additionalInfoCategory, Dictionary<string, object> additionalInfo)
        {
            if (!string.IsNullOrEmpty(additionalInfoCategory))
            {
                report.Event.Metadata[additionalInfoCategory] = additionalInfo;
            }
            else
            {
                report.Event.Metadata.Clear();
            }

            report.Event.User ??= new User();
            report.Event.User.Id = DevicePropertiesGetter.DeviceFingerPrint();
        }
    }
}
