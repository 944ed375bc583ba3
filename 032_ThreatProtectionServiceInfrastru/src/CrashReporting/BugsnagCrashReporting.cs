/*
 * Reports exceptions to Bugsnag through a client whose deliveries run on background tasks that can
 * be waited on with a timeout. BugsnagCrashReporting builds the client in its constructor and
 * registers two BeforeNotify middlewares, stack trace replacement and then device id. It sends
 * each exception with a handled or unhandled state plus optional metadata.
 * FlushableBugsnagDelivery posts each serialized payload over one shared HttpClient and tracks the
 * in-flight tasks so Flush can wait for them. StackTraceReplacer swaps in a stack trace carried in
 * the exception's Data.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Bugsnag;
using Bugsnag.Payload;
using BrareVan.ErrorDrain.Types;
using FendaTo.Core;
using Liberation.Configuration;
using ThreatProtectionService.Core.Resources;
using ThreatProtectionService.Infrastructure.Interfaces;
using Exception = System.Exception;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public class BugsnagCrashReporting : IBugsnagCrashReporting
{
    /// <summary>
    /// Null only until the constructor's RegisterClient call; each later RegisterClient call
    /// replaces it with a new client that shares the same _delivery.
    /// </summary>
    private Client? _client;
    /// <summary>
    /// One delivery instance lives as long as this object, so Flush waits on sends made by any
    /// client that RegisterClient has created.
    /// </summary>
    private readonly FlushableBugsnagDelivery _delivery = new();

    public BugsnagCrashReporting()
    {
        RegisterClient(true);
    }

    /// <summary>
    /// Does nothing while no client exists. The callback attaches the caller's metadata and the
    /// device fingerprint, as user id, to this report only.
    /// </summary>
    public void SendException(
        Exception exceptionToSend,
        string? additionalInfoCategory,
        Dictionary<string, object>? additionalInfo,
        bool markExceptionAsHandled = true)
        => _client?.Notify(exceptionToSend,
            markExceptionAsHandled
                ? HandledState.ForHandledException()
                : HandledState.ForUnhandledException(),
            report => AddMetadata(report, additionalInfoCategory, additionalInfo));

    public void RegisterClient(bool catchUnhandledExceptionsManually)
    {
        // AutoNotify is off, so reports go out only through Notify calls such as the one in
        // SendException.
        var bugsnagConfiguration = new Configuration
        {
            ApiKey = ConstResources.BugsnagApiKey,
            AppVersion = SandboxAssembliesCache.EntryAssemblyVersion(),
            Endpoint = new Uri(ConstResources.BugsnagEndpoint),
            SessionEndpoint = new Uri(ConstResources.BugsnagSessionEndpoint),
            AutoNotify = false
        };

        _client = new Client(bugsnagConfiguration, _delivery);
        _client.BeforeNotify(StackTraceReplacer.Middleware);
        _client.BeforeNotify(DeviceMiddleware);
    }

    public void Flush(TimeSpan timeout)
    {
        _delivery.Flush(timeout);
    }

    /// <summary>
    /// Adds the device fingerprint as deviceId and removes hostname from the device data. If the
    /// fingerprint lookup throws, Guid.Empty is stored as deviceId instead, and hostname is still
    /// removed before the report goes out.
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
    /// A non-empty category stores additionalInfo under that key and keeps other metadata. A null
    /// or empty category clears all metadata on the report. In both cases the user id is set to the
    /// device fingerprint, and a User is created first if none exists.
    /// </summary>
    private void AddMetadata(
        Report report,
        string? additionalInfoCategory,
        Dictionary<string, object>? additionalInfo)
    {
        if (!string.IsNullOrEmpty(additionalInfoCategory))
        {
            report.Event.Metadata[additionalInfoCategory] = additionalInfo!;
        }
        else
        {
            report.Event.Metadata.Clear();
        }

        report.Event.User ??= new User();
        report.Event.User.Id = DevicePropertiesGetter.DeviceFingerPrint();
    }
}

public sealed class FlushableBugsnagDelivery : IDelivery
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Serves as a concurrent set of in-flight send tasks; the byte value is ignored.
    /// </summary>
    private readonly ConcurrentDictionary<Task, byte> _pendingSends;

    public FlushableBugsnagDelivery(HttpMessageHandler handler)
    {
        _httpClient = new HttpClient(handler);
        _pendingSends = new ConcurrentDictionary<Task, byte>();
    }

    public FlushableBugsnagDelivery()
        : this(new HttpClientHandler())
    {
    }

    /// <summary>
    /// Returns at once. The send runs on the thread pool and is recorded as pending, and the
    /// continuation removes it from the set when it finishes, whatever the outcome.
    /// </summary>
    public void Send(IPayload payload)
    {
        var task = Task.Run(() => SendPayload(payload));
        _pendingSends.TryAdd(task, 0);

        task.ContinueWith(completed => _pendingSends.TryRemove(completed, out _),
            TaskScheduler.Default);
    }

    /// <summary>
    /// Waits on the send tasks pending at the moment of the call, because Keys is a snapshot.
    /// Returns true if all of them finished within timeout and false otherwise; sends started
    /// afterwards are not waited for.
    /// </summary>
    public bool Flush(in TimeSpan timeout)
    {
        return Task.WhenAll(_pendingSends.Keys)
            .Wait(timeout);
    }

    /// <summary>
    /// Any exception, from serialization through the HTTP call, is caught and discarded, so the
    /// task completes without a fault and the response status is never inspected.
    /// </summary>
    async Task SendPayload(IPayload payload)
    {
        try
        {
            var body = payload.Serialize();

            // A null body means there is nothing to send; the task completes without making a
            // request.
            if (body is null)
            {
                return;
            }

            using var request = new HttpRequestMessage(HttpMethod.Post, payload.Endpoint);
            {
                request.Content = new ByteArrayContent(body);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                foreach (var header in payload.Headers ?? Array.Empty<KeyValuePair<string, string>>())
                {
                    // TryAddWithoutValidation returns false rather than throwing for a header the
                    // request cannot hold, so one such payload header does not stop the send.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                // The round-trip "o" format with invariant culture gives an ISO 8601 UTC timestamp
                // that does not depend on the machine's locale.
                request.Headers.Add("Bugsnag-Sent-At",
                    DateTime.UtcNow.ToString("o", System.Globalization.CultureInfo.InvariantCulture));

                using var response = await _httpClient.SendAsync(request);
            }
        }
        catch
        {
        }
    }
}

/// <summary>
/// Middleware that replaces an exception's reported stack trace with one stored as a CSV string in
/// Exception.Data under StackTraceReplacement.
/// </summary>
public static class StackTraceReplacer
{
    private const string additionalExceptionDataKey = "StackTraceReplacement";
    private const string bugsnagExceptionMetadataKey = "stacktrace";

    public static void Middleware(Report report)
    {
        foreach (var exception in report.Event.Exceptions)
        {
            if (exception.OriginalException.Data.Contains(additionalExceptionDataKey))
            {
                var stackTraceString = exception.OriginalException.Data[additionalExceptionDataKey] as string;
                // A Data value that is not a string is ignored, and the captured trace is kept.
                if (stackTraceString != null)
                {
                    // Frames for which IsDotnetServicesNamespace is true are dropped. Each
                    // remaining frame becomes a StackTraceLine marked as not in project, and the
                    // array overwrites the exception's stacktrace payload field.
                    var stackTrace = MethodCallInfo.FromCSV(stackTraceString)
                        .Where(i => !i.IsDotnetServicesNamespace())
                        .Select(i => new StackTraceLine(i.FileName, i.LineNumber, i.MethodSignature, false))
                        .ToArray();

                    exception.AddToPayload(bugsnagExceptionMetadataKey, stackTrace);
                }
            }
        }
    }
}
