using Bugsnag;
using Bugsnag.Payload;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace ThreatProtectionService.Infrastructure.CrashReporting.BugsnagCrashReporting
{
    /// <summary>
    /// A Bugsnag delivery implementation that batches async fire and forget send operations
    /// to allow for them to be awaited in the case of a fatal error
    /// </summary>
    public sealed class FlushableBugsnagDelivery : IDelivery
    {
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Used as a concurrent set; the byte value is never read.
        /// </summary>
        private readonly ConcurrentDictionary<Task, byte> _pendingSends;

        public FlushableBugsnagDelivery(HttpMessageHandler handler)
        {
            _httpClient = new HttpClient(handler);
            _pendingSends = new ConcurrentDictionary<Task, byte>();
        }

        public FlushableBugsnagDelivery() : this(new HttpClientHandler())
        {
        }

        public void Send(IPayload payload)
        {
            // Serialisation and HTTP run off the caller's thread, so Send returns at once.
            Task sendTask = Task.Run(() => SendPayload(payload));
            // If the send finishes before this line, the continuation below still runs and removes
            // the entry.
            _pendingSends.TryAdd(sendTask, 0);

             // Ensure task is removed from pending sends, this is needed to maintain performance
            //over longer uptimes because cleanup is otherwise only performed upon flushes
            _ = sendTask.ContinueWith(
                (completed) => _pendingSends.TryRemove(completed, out _),
                TaskScheduler.Default);
        }

        /// <summary>
        /// Waits only for sends pending at the moment of the call. On timeout it returns false and
        /// leaves them running. SendPayload catches everything, so the wait does not throw because
        /// of a failed send.
        /// </summary>
        public bool Flush(in TimeSpan timeout)
        {
            Task allSendsTasks = Task.WhenAll(_pendingSends.Keys);
            return allSendsTasks.Wait(timeout);
        }

        private async Task SendPayload(IPayload payload)
        {
            try
            {
                // A payload that serialises to null is dropped without a request.
                byte[]? data = payload.Serialize();
                if (data == null)
                {
                    return;
                }

                using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, payload.Endpoint);
                request.Content = new ByteArrayContent(data);
                request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

                KeyValuePair<string, string>[]? headers = payload.Headers ?? Array.Empty<KeyValuePair<string, string>>();
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // Added without validation, so header values from the library are sent
                    // unchanged.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                request.Headers.Add("Bugsnag-Sent-At", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));

                // The response status is not checked; disposing the response releases it.
                using var response = await _httpClient.SendAsync(request);
            }
            catch
            {
                //Same as Bugsnag's original implementation, meant to prevent Bugsnag sending from breaking application
            }
        }
    }
}
