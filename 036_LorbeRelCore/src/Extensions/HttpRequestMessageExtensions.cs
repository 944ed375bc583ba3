using System;
using System.Net.Http;

namespace LorbeRel.Core.Extensions;

public static class HttpRequestMessageExtensions
{
    /// <summary>
    /// The option under which the time a request was sent is kept (UTC).
    /// </summary>
    public static readonly HttpRequestOptionsKey<DateTime> RequestStartTimeKey = new("RequestStartTime");

    /// <summary>
    /// Milliseconds from the recorded send time until now; 0 when no send time was recorded.
    /// </summary>
    public static int GetRequestDuration(this HttpRequestMessage request)
        => request.Options.TryGetValue(RequestStartTimeKey, out var startTime)
            ? (int)(DateTime.UtcNow - startTime).TotalMilliseconds
            : 0;
}
