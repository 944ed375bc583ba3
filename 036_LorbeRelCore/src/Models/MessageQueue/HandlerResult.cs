/*
 * Records whether a handler succeeded, the handler's type name and how many retries it allows. The
 * object overload stores the handler's full type name. Ok results allow zero retries, and the
 * retryCount given to Fail becomes MaxRetryCount.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.MessageQueue;

public class HandlerResult
{
    [JsonConstructor]
    public HandlerResult(bool succeeded, string handler, int maxRetryCount)
    {
        Succeeded = succeeded;
        Handler = handler;
        MaxRetryCount = maxRetryCount;
    }

    public bool Succeeded { get; }
    public string Handler { get; }
    public int MaxRetryCount { get; }

    public HandlerResult(bool succeeded, object handler, int maxRetryCount)
        : this(succeeded, handler.GetType().FullName!, maxRetryCount)
    {
    }

    public static HandlerResult Ok(object handler) => new(true, handler, 0);

    /// <summary>
    /// With no handler given, the name recorded is System.Object.
    /// </summary>
    public static HandlerResult Ok() => new(true, new object(), 0);

    public static HandlerResult Fail(object handler, int retryCount) => new(false, handler, retryCount);
}
